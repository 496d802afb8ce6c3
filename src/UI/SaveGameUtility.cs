/*
 * Maps save slots and the shared records file to paths under the Saves folder of dynamic data.
 * SaveLoadGameObserver moves data between those XML files and the static SaveGameDataContainer.
 * Slot saves hold map progress, gems, weapons and mounts. The records file holds the best speedrun
 * time and the best bossrush time for each weapon. Saving a record reloads it from disk, compares,
 * then writes the whole records file from the container.
 */
using System;
using System.IO;
using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Helpers;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Helpers;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.UI.Controls;
using Assets.BelnoFen.Scripts.Xml;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    public static class SaveGameUtility
    {
        /// <summary>
        /// Does nothing for an empty slot. Otherwise it deletes the file and resets the in-memory
        /// progress, placing the player on the first world map node from the XML data.
        /// </summary>
        public static void DeleteSave(byte slotId)
        {
            if (!IsSaveExists(slotId))
            {
                return;
            }

            FileHelper.DeleteFileIfExists(GetSaveFilePath(slotId));

            SaveGameDataContainer.CompletedLevels.Clear();
            SaveGameDataContainer.CurrentNodeId = XmlDataProvider.Instance.XmlOther.WorldMap.Nodes.FirstOrDefault().Id;
            SaveGameDataContainer.Gems = 0;
            SaveGameDataContainer.Mounts.Clear();
            SaveGameDataContainer.Weapons.Clear();
        }

        public static bool IsSaveExists(int slotId)
        {
            return File.Exists(GetSaveFilePath(slotId));
        }

        /// <summary>
        /// Returns false only when a save file exists but reading it throws. A missing file counts
        /// as a new game and resets the container.
        /// </summary>
        public static bool Load()
        {
            if (!SaveGameUtility.IsSaveExists(GameSessionModel.GameSlotId))
            {
                SaveGameDataContainer.Reset();
                return true;
            }

            try
            {
                SaveLoadGameObserver.LoadSavedGameData(GetSaveFilePath(GameSessionModel.GameSlotId));
                return true;
            }
            catch (Exception)
            {
                // The corrupted-save dialog has one Yes button that returns to the MainMenu scene,
                // and scrolling is turned off on the box.
                var box = AtomicMessagebox.ShowMessage(
                    Localizer.Get(UILocalizationKeys.StartGameMenu_DialogSaveCorrupted_Text),
                    () =>
                    {
                        SceneManager.LoadScene("MainMenu");
                    },
                    null,
                    Localizer.Get(UILocalizationKeys.Button_Yes));

                box.DisableScrolling();

                return false;
            }
        }

        public static void Save()
        {
            SaveLoadGameObserver.SaveGameData(GetSaveFilePath(GameSessionModel.GameSlotId));
        }

        public static void LoadModsRecordsData()
        {
            LoadSpeedrunRecord();
            LoadBossrushRecord();
        }

        public static void LoadSpeedrunRecord()
        {
            SaveLoadGameObserver.LoadSpeedrunRecordData(GetGameModsSaveRecordPath());
        }

        public static void LoadBossrushRecord()
        {
            SaveLoadGameObserver.LoadBossrushRecordsData(GetGameModsSaveRecordPath());
        }

        public static void SaveSpeedrunRecord(TimeSpan time)
        {
            LoadSpeedrunRecord();

            // After reloading, a zero record means none is stored yet, and otherwise only a
            // strictly faster time replaces it. Example: with 00:05:00 stored, a new 00:04:30
            // compares as -1 and is kept, while an equal 00:05:00 leaves the record unchanged.
            if ((SaveGameDataContainer.SpeedRunRecord.CompareTo(TimeSpan.Zero) == 0 || 
                time.CompareTo(SaveGameDataContainer.SpeedRunRecord) == -1))
            {
                SaveGameDataContainer.SpeedRunRecord = time;
            }
            
            SaveLoadGameObserver.SaveGameModsData(GetGameModsSaveRecordPath());
        }

        public static void SaveBossrushRecord(BaseWeaponModel weaponModel, TimeSpan time)
        {
            LoadBossrushRecord();

            var weaponName = weaponModel.AbstractWeaponDataObject.Name;
            // Records are keyed by weapon name. A weapon with no entry gets this time directly,
            // and an existing entry follows the same zero-or-faster rule as the speedrun record.
            if (SaveGameDataContainer.BossrushRecords.ContainsKey(weaponName))
            {
                TimeSpan existTime;
                if (SaveGameDataContainer.BossrushRecords.TryGetValue(weaponName, out existTime))
                {
                    if (existTime.CompareTo(TimeSpan.Zero) == 0 || time.CompareTo(existTime) == -1)
                    {
                        SaveGameDataContainer.BossrushRecords[weaponName] = time;
                    }
                }
            }
            else
            {
                SaveGameDataContainer.BossrushRecords.Add(weaponName, time);
            }
            
            SaveLoadGameObserver.SaveGameModsData(GetGameModsSaveRecordPath());
        }

        public static void OpenBossrushMode()
        {
            // Writes the records file from the current container state without reloading it first.
            SaveLoadGameObserver.SaveGameModsData(GetGameModsSaveRecordPath());
        }

        private static string GetSaveFilePath(int slotId)
        {
            // Slot 2 maps to GameSave2.sav inside the Saves folder.
            return Path.Combine(PathHelper.GetAbsolutePathAtDynamicData("Saves"), string.Format("GameSave{0}.sav", slotId));
        }

        private static string GetGameModsSaveRecordPath()
        {
            return Path.Combine(PathHelper.GetAbsolutePathAtDynamicData("Saves"), "records.rcd");
        }
    }
}
