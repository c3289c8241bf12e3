/// <summary>
/// Default: hidden while another layer is on top of it. NeverHiding: stays shown under others.
/// </summary>
public enum VisibilityType
{
    Default,
    NeverHiding
}
