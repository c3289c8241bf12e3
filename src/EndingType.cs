/// <summary>
/// Two kinds of ending the game can tell apart.
/// </summary>
public enum EndingType
{
    GameOver,
    Alternative
}
