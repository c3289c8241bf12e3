/// <summary>
/// Whether a layer or say dialog needs the screen borders: Disable hides them, NoMatter leaves
/// them to the layers below.
/// </summary>
public enum BordersType
{
    Disable,
    NoMatter
}
