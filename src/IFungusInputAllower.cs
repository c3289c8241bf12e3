/// <summary>
/// An object that can refuse the story's clicks and submits while it is in the way.
/// </summary>
public interface IFungusInputAllower
{
    bool IsClickAllowed { get; }

    bool IsSubmitAllowed { get; }
}
