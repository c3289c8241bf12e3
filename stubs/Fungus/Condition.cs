// Stand-in for the Fungus flowchart library's Condition: the base of the if-type commands, with
// the comparison they make.
using UnityEngine;

namespace Fungus
{
    public enum CompareOperator
    {
        Equals,
        NotEquals
    }

    public abstract class Condition : Command
    {
        [Tooltip("The type of comparison to be performed")]
        [SerializeField] protected CompareOperator compareOperator;

        public static string GetOperatorDescription(CompareOperator compareOperator)
        {
            return compareOperator == CompareOperator.Equals ? "==" : "!=";
        }

        public override bool OpenBlock()
        {
            return true;
        }
    }
}
