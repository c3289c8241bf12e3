/*
 * Fungus command that activates or deactivates the assigned minigame according to Active, then
 * continues. With no minigame assigned it only continues.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("ODL",
                 "Enable Minigame",
                 "Sets a minigame to be active / inactive.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class EnableMinigameCmd : Command
    {
        public MiniGameBase Minigame;
        public BooleanData Active;

        public override void OnEnter()
        {
            // A missing minigame is not an error at run time; the command just continues.
            if (Minigame != null)
            {
                if (Active.Value)
                    Minigame.Activate();
                else
                    Minigame.Deactivate();
            }

            Continue();
        }

        public override string GetSummary()
        {
            if (Minigame == null)
            {
                return "Error: No minigame selected";
            }

            // Shows the minigame's name and the current value of Active, for example "Puzzle =
            // True".
            return Minigame.name + " = " + Active.Value;
        }

        public override Color GetButtonColor()
        {
            return new Color32(235, 191, 217, 255);
        }
    }
}
