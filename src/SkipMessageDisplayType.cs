/// <summary>
/// Chooses between showing and hiding a skip message.
/// </summary>
public enum SkipMessageDisplayType
{
    Show,
    Hide
}
