/// <summary>
/// The builds the game is made for; IfBuild branches on them.
/// </summary>
public enum BuildType
{
    Android,
    Steam
}
