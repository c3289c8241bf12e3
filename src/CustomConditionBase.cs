/*
 * Abstract Fungus command that branches a block on a boolean supplied by a subclass's
 * EvaluateCondition. EvaluateAndContinue routes a true result to OnTrue, which continues into the
 * nested commands. A false result goes to OnFalse, which scans forward for the matching Else, End
 * or else-if command.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Base class if giving custom conditions to fungus
/// </summary>
public abstract class CustomConditionBase : Fungus.Command
{
    public abstract bool EvaluateCondition ();

    protected CustomConditionBase ()
    {
    }

    protected void EvaluateAndContinue () {
		if (EvaluateCondition()) {
			OnTrue();
		} else {
			OnFalse();
		}
	}
	
	protected virtual void OnTrue () {
		Continue();
	}
	
	protected virtual void OnFalse () {
		// The scan below starts at the command after this one, so an index at or past the end has
		// nothing to scan and stops the block.
		if (CommandIndex >= ParentBlock.CommandList.Count)
        {
            StopParentBlock();
			return;
		}
		
		for (int i = CommandIndex + 1; i < ParentBlock.CommandList.Count; i++)
        {
			Fungus.Command command = ParentBlock.CommandList[i];
			if (command == null)
				continue;
			
			if (command.enabled == false)
				continue;
			
			if (command.GetType() == typeof(Fungus.Comment) || command.GetType() == typeof(Fungus.Label))
				continue;
			
			// Only commands at this command's own indent level count, so the Else and End commands
			// of nested blocks are passed over.
			if ((command.IndentLevel != indentLevel))
				continue;
			
			System.Type commandType = command.GetType();
			if (commandType == typeof(Fungus.Else) || commandType == typeof(Fungus.End)) {
				if (i >= ParentBlock.CommandList.Count - 1) {
                    StopParentBlock(); 
				} else {
					// For an Else, resuming after it runs the else body; for an End, it resumes
					// after the whole block.
					Continue(command.CommandIndex + 1);
					return;
				}
			}
			else if (Fungus.If.ElseIfCommands.Contains(commandType))
            {
				// Control lands on the else-if command itself, so its OnEnter runs next and can
				// test its own condition.
				Continue(i);
				return;
			}
		}
		StopParentBlock();	
	}

	public override bool OpenBlock() { return true; }
	
	public override bool HasReference(Fungus.Variable variable) { return false; }
}
