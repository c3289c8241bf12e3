/*
 * Sets every non-null GameObject in the list active or inactive according to activeState, then
 * continues. The summary reports an empty list, or a list with any null entry, as an error.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Scripting",
                 "Set Active List",
                 "Sets a game objects in the scene to be active / inactive.")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class SetActiveList : Command
    {
        [Tooltip("Reference to game object to enable / disable")]
        public GameObject[] _targetGameObjects;

        [Tooltip("Set to true to enable the game object")]
        public BooleanData activeState;

        public override void OnEnter()
        {
            // Null entries are skipped, so the remaining objects are still switched.
            foreach (var g in _targetGameObjects)
            {
                if (g != null)
                {
                    g.SetActive(activeState.Value);
                }
            }

            Continue();
        }

        public override string GetSummary()
        {
            if (_targetGameObjects == null || _targetGameObjects.Length == 0)
            {
                return "Error: No game objects selected";
            }

            foreach (var g in _targetGameObjects)
            {
                if (g == null)
                {
                    return "Error: One or more game objects missed";
                }
            }

            // Reached only when the list is non-empty and has no null entries.
            return "activating = " + activeState.GetDescription();
        }

        public override Color GetButtonColor()
        {
            return new Color32(235, 191, 217, 255);
        }
    }
}
