using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace OldSaves
{
    /// <summary>
    /// The save format of the game's first versions: one "*.sav" file per slot in the persistent
    /// data folder. SaveLoadManager imports them into its own slots.
    /// </summary>
    public static class GameSaveLoad
    {
        public class OldSaveData
        {
            public List<string> Flags = new List<string>();
            public int Episode;
            public int ScriptId;
        }

        /// <summary>
        /// Removes every old-format save.
        /// </summary>
        public static void Clear()
        {
            if (!Directory.Exists(Application.persistentDataPath))
                return;

            foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*.sav"))
                File.Delete(file);
        }
    }
}
