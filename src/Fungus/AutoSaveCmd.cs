/*
 * Fungus command that saves the game. It records itself as the last command and builds a snapshot,
 * either full or for SceneName with SaveObjects. It stores the icon's name, then writes to the
 * auto slot or to a named slot. Any exception is printed, and the block continues either way.
 */
using UnityEngine;
using System.Linq;

namespace Fungus
{
    [CommandInfo("ODL",
                 "Autosave",
                 "Saving game to slot 0")]
    [AddComponentMenu("")]
    public class AutoSaveCmd : Command
    {
        public enum SaveType
        {
            Full,
            Custom
        }

        public Sprite Icon;

        public SaveType Type = SaveType.Full;

        public bool SaveObjects = false;

        public string Slot = string.Empty;
        public string SceneName = string.Empty;

		public override void OnEnter ()
		{
            try
            {
                SaveLoadManager.SetLastCommand(this);
                if (Type == SaveType.Full)
                    SaveLoadManager.MakeSnapshot();
                else
                    SaveLoadManager.MakeSnapshot(SceneName, SaveObjects);
                if (Icon != null)
                    SaveLoadManager.CurrentIcon = Icon.name;

                // An empty Slot means the auto slot. A named slot is upper-cased and must appear
                // in SaveLoadManager.Slots, otherwise nothing is written. For example, "b" is
                // saved only if "B" is listed.
                if (Slot == string.Empty)
                    SaveLoadManager.SaveToAutoSlot();
                else if (SaveLoadManager.Slots.Contains(Slot.ToUpper()))
                    SaveLoadManager.SaveToSlot(Slot.ToUpper());
            }

            catch (System.Exception ex)
            {
                print(ex.Message + "\r\n" + ex.StackTrace);
            }
			Continue();
		}

        public override string GetSummary()
        {
            if (Slot == string.Empty)
                return "Auto slot";
            // Repeats the slot check from OnEnter, so the editor shows an error exactly when a
            // save would write nothing.
            if (!SaveLoadManager.Slots.Contains(Slot.ToUpper()))
                return "Error: Wrong slot";
            return "Slot " + Slot.ToUpper() + (Icon == null ? string.Empty : " | Icon " + Icon.name);
        }

        public override Color GetButtonColor()
        {
            return new Color32(200, 250, 230, 255);
        }
    }
}
