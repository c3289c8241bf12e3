/// <summary>
/// A dialogue window on DialogueManager's stack.
/// </summary>
public interface IUIDialogue
{
    void Close();
}
