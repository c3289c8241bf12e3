/// <summary>
/// Where an episode stands for the player. Only Locked and Installed episodes can be played.
/// </summary>
public enum DLCStatus
{
    /// <summary>Part of the game itself: always there, nothing to buy, install or remove.</summary>
    Locked,
    /// <summary>Not an episode of this game.</summary>
    Unavailable,
    /// <summary>A paid episode without a receipt.</summary>
    NotPurchased,
    /// <summary>Paid for, but its content is not installed.</summary>
    Purchased,
    /// <summary>Paid for and installed.</summary>
    Installed
}
