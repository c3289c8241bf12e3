/*
 * Keeps references to the dialogue types and a stack of open dialogues. The top of the stack is
 * Current, and CloseTop pops it before closing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : BaseManager<DialogueManager>
{
    public YesNoDialogue DlgYesNo;
    public IconDialogue DlgIconSmall;
    public IconDialogue DlgIconBig;

    public Stack<IUIDialogue> DialogueStack = new Stack<IUIDialogue>();


    public IUIDialogue Current
    {
        get { return DialogueStack.Count == 0 ? null : DialogueStack.Peek(); }
    }

    public void PushDialogue(IUIDialogue dialogue)
    {
        DialogueStack.Push(dialogue);
    }

    public void CloseTop()
    {
        // Stack.Pop throws InvalidOperationException when the stack is empty.
        var dial = DialogueStack.Pop();
        dial.Close();
    }
}
