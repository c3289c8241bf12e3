// Stand-in for the platform service (Steamworks): achievements are kept in memory; nothing is sent.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> _achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            return true;
        }

        /// <summary>
        /// Unlike Steamworks, any name counts and true comes back even before stats have been
        /// received.
        /// </summary>
        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = _achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            _achieved.Add(name);
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            _achieved.Remove(name);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
