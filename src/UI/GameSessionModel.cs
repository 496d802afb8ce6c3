using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.Models.Player.Mounts;
using Assets.BelnoFen.Scripts.SceneManagers.Shop;
using Assets.BelnoFen.Scripts.Speedrun;
using Assets.BelnoFen.Scripts.Xml;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// The running game's state: the characters of the scene, the gems picked up in the level,
    /// what the next scene spawns with, and the level and save slot of the session.
    /// </summary>
    public static class GameSessionModel
    {
        public static PlayerModel PlayerModel { get; set; }

        /// <summary>
        /// The ridden mount; null while the player walks.
        /// </summary>
        public static MountModel MountModel { get; set; }

        /// <summary>
        /// Gems picked up in the current level, not saved yet.
        /// </summary>
        public static int TempGems { get; set; }

        public static ComeBackFromShopData ComeBackFromShopData { get; set; }

        /// <summary>
        /// The scene name of the level the session is in.
        /// </summary>
        public static string CurrentSceneId { get; set; }

        public static int GameSlotId { get; set; }

        public static bool ExitTriggered { get; set; }

        /// <summary>
        /// Weapon prefab that the player of the next scene gets.
        /// </summary>
        public static BaseWeaponModel SpawnWeapon { get; set; }

        /// <summary>
        /// Mount prefab that the player of the next scene rides.
        /// </summary>
        public static GameObject SpawnMount { get; set; }

        /// <summary>
        /// The running speedrun or boss rush; null in a normal game.
        /// </summary>
        public static SpeedrunSession SpeedrunSession { get; set; }

        /// <summary>
        /// The level counts as completed, its gems join the saved ones, the game is saved and the
        /// world map loads.
        /// </summary>
        public static void FinishLevel()
        {
            var node = XmlDataProvider.Instance.XmlOther.WorldMap.Nodes
                .FirstOrDefault(n => n.Scene == CurrentSceneId);
            if (node == null)
            {
                Global.Logger.Write("Finished level is not on the world map: " + CurrentSceneId, LogSeverity.Warning);
            }
            else if (!SaveGameDataContainer.CompletedLevels.Contains(node.Id))
            {
                SaveGameDataContainer.CompletedLevels.Add(node.Id);
            }

            SaveGameDataContainer.Gems += TempGems;
            TempGems = 0;
            // A finished level leaves no way back into it from its shop.
            ComeBackFromShopData = null;

            SaveGameUtility.Save();
            Global.Logger.Write("Level finished: " + CurrentSceneId, LogSeverity.Important);

            SceneManager.LoadScene("WorldMap");
        }

        /// <summary>
        /// The gems picked up in the level are lost and the level starts again.
        /// </summary>
        public static void OnPlayerCharacterDeath()
        {
            TempGems = 0;
            SceneManager.LoadScene(Application.loadedLevelName);
        }

        /// <summary>
        /// Counts the weapon in the save by its name.
        /// </summary>
        public static void CollectItem(BaseWeaponModel weapon)
        {
            var name = weapon.AbstractWeaponDataObject.Name;

            int count;
            SaveGameDataContainer.Weapons.TryGetValue(name, out count);
            SaveGameDataContainer.Weapons[name] = count + 1;
        }
    }
}
