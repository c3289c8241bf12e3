/// <summary>
/// How a layer goes away when it is hidden; Default switches its object off.
/// </summary>
public enum HidingType
{
    Default
}
