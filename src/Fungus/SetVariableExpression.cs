/*
 * Evaluates a text expression against the VariablesManager instance and stores the result under
 * the variable name, then continues the block.
 */
using UnityEngine;
using GalveLia;
using GalveLia.Play;

namespace Fungus
{
    [CommandInfo("Variable",
                 "Set Variable Expr",
                 "Sets a global variable to a new value.")]
    [AddComponentMenu("")]
    public class SetVariableExpression : Command
    {
        public string variable;

        [Tooltip("String expression to calculate")]
        public string expression;

        public override void OnEnter()
        {
            DoSetOperation();
            Continue();
        }

        public override string GetSummary()
        {
            if (variable == string.Empty)
            {
                return "Error: Variable not selected";
            }

            return string.Format("{0} = {1}", variable, expression);
        }

        public override bool HasReference(Variable variable) { return false; }

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }

		protected virtual void DoSetOperation()
		{
            // An empty variable name skips the assignment; OnEnter still continues.
            if (variable == string.Empty)
                return;

            // The calculated value is stored as it is, with no conversion to bool as IfExpression
            // applies. The expression is parsed on every run.
            VariablesManager.Instance.SetValue(variable, VariableCondition.Parse(expression).Calculate(VariablesManager.Instance));
		}
	}
}
