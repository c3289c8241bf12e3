// Stand-in for the Fungus flowchart library's Comment, Label and Menu commands; the if-type
// commands pass over comments and labels, and saves never record a Menu. Here each just continues.
namespace Fungus
{
    [CommandInfo("", "Comment", "Use comments to record design notes and reminders about your game.")]
    public class Comment : Command
    {
        public override void OnEnter()
        {
            Continue();
        }
    }

    [CommandInfo("Flow", "Label", "Marks a position in the command list for execution to jump to.")]
    public class Label : Command
    {
        public override void OnEnter()
        {
            Continue();
        }
    }

    [CommandInfo("Narrative", "Menu", "Displays a button in a multiple choice menu")]
    public class Menu : Command
    {
        public override void OnEnter()
        {
            Continue();
        }
    }
}
