using System;
using System.Collections.Generic;
using System.Linq;
using Assets.BelnoFen.Scripts.Xml;

namespace Assets.BelnoFen.Scripts.DataObjects
{
    /// <summary>
    /// The saved progress in memory: the slot's progress (node, levels, weapons, mounts, gems) and
    /// the records shared by all slots (speedrun, boss rush).
    /// </summary>
    public static class SaveGameDataContainer
    {
        static SaveGameDataContainer()
        {
            CompletedLevels = new List<int>();
            Weapons = new Dictionary<string, int>();
            Mounts = new Dictionary<string, int>();
            BossrushRecords = new Dictionary<string, TimeSpan>();
        }

        public static int CurrentNodeId { get; set; }

        public static List<int> CompletedLevels { get; private set; }

        /// <summary>
        /// Collected weapons: name to count.
        /// </summary>
        public static Dictionary<string, int> Weapons { get; set; }

        /// <summary>
        /// Hatched mounts: name to count.
        /// </summary>
        public static Dictionary<string, int> Mounts { get; set; }

        public static int Gems { get; set; }

        /// <summary>
        /// Zero means no record yet.
        /// </summary>
        public static TimeSpan SpeedRunRecord { get; set; }

        /// <summary>
        /// 1 when the boss rush is unlocked, 0 otherwise.
        /// </summary>
        public static int BossrushAllowed { get; set; }

        /// <summary>
        /// Best boss-rush time per weapon name.
        /// </summary>
        public static Dictionary<string, TimeSpan> BossrushRecords { get; set; }

        /// <summary>
        /// A new game: no levels, weapons, mounts or gems, at the first world map node. The records
        /// are kept, since they belong to every slot.
        /// </summary>
        public static void Reset()
        {
            CurrentNodeId = XmlDataProvider.Instance.XmlOther.WorldMap.Nodes.First().Id;
            CompletedLevels.Clear();
            Weapons.Clear();
            Mounts.Clear();
            Gems = 0;
        }
    }
}
