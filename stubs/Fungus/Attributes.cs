// Stand-in for the Fungus flowchart library's attributes: CommandInfo names a command for the
// library's editor, VariableProperty limits a variable field to the given variable types.
using System;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class VariablePropertyAttribute : Attribute
    {
        public VariablePropertyAttribute(params Type[] variableTypes)
        {
        }
    }
}
