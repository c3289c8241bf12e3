/*
 * Passes the chosen FogVisual to the current fog, if there is one, and continues. The summary
 * flags a missing fog.
 */
using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Enables/Disables border fog
    /// </summary>
    [CommandInfo("Effects",
                 "Fog",
                 "Enables/Disables border fog")]
    [AddComponentMenu("")]
    public class FogCmd : Command
    {
        public FogVisual Visual;

        public override void OnEnter()
        {
            // Fog.CurrentFog is read when the command runs, so it acts on whichever fog is current
            // at that moment, not on a fixed reference.
            var fog = Fog.CurrentFog;
            if (fog != null)
                fog.Show(Visual);
            Continue();
        }

        public override string GetSummary()
        {
            if (Fog.CurrentFog== null)
                return "Error : no Fog";
            return "|" + Visual.ToString();
        }

        public override Color GetButtonColor()
        {
            return new Color32(230, 200, 250, 255);
        }
    }
}
