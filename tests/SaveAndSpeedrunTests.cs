/*
 * Exercises persistence and run timing end to end by starting scenes, driving input through Do,
 * and then checking the static SaveGameDataContainer, files under UserData/Saves and on-screen
 * text. The save tests cover a slot round-trip, deletion, a corrupted slot and a failed write. The
 * record tests check that only faster times replace stored ones, that all records share one
 * records.rcd, and that zero means no record. The remaining tests follow speedrun and boss-rush
 * runs to their results screens and check which boss-rush weapons the menu unlocks.
 */
namespace GameTests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.DataObjects;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Interfaces;
    using Assets.BelnoFen.Scripts.SceneManagers;
    using Assets.BelnoFen.Scripts.Speedrun;
    using Assets.BelnoFen.Scripts.UI;
    using Assets.BelnoFen.Scripts.UI.Controls;
    using UnityEngine;
    using UnityEngine.UI;
    using Xunit;

    public class SaveAndSpeedrunTests : GameTest
    {
        /// <summary>
        /// Slot 0's save file, relative to the working directory. The failed-write checks block
        /// saving by creating a directory at this path plus .temp.
        /// </summary>
        private const string SavePath = "UserData/Saves/GameSave0.sav";

        /// <summary>
        /// Returns the label shown by a found object, taken from the first Text component in it or
        /// its children.
        /// </summary>
        private static string Text(string name)
        {
            return Find(name).GetComponentInChildren<Text>().text;
        }

        /// <summary>
        /// Loads a weapon prefab from Resources and returns its BaseWeaponModel, which the record
        /// calls take to pick the boss-rush record key, such as Axe.
        /// </summary>
        private static BaseWeaponModel Weapon(string name)
        {
            return Resources.Load<GameObject>("Prefabs/Weapons/" + name).GetComponent<BaseWeaponModel>();
        }

        [Fact]
        public void SavedSlotLoadsBackTheSame()
        {
            // Map progress is set by hand before the level is played, so the round-trip covers
            // values the level itself never touches.
            Start("Level1");
            SaveGameDataContainer.CurrentNodeId = 3;
            SaveGameDataContainer.CompletedLevels.Add(4);
            SaveGameDataContainer.Mounts["Dino"] = 2;
            Do("touch Gem", "touch Axe");
            GameSessionModel.FinishLevel();
            Do("wait 1.2");
            Assert.Equal("WorldMap", Application.loadedLevelName);

            // Reset clears the in-memory container, so the values checked after starting WorldMap
            // can only come from the saved slot.
            SaveGameDataContainer.Reset();
            Start("WorldMap");
            Assert.Equal(3, SaveGameDataContainer.CurrentNodeId);
            // Finishing Level1 appends 1 after the 4 added earlier, and collecting the gem leaves
            // Gems at 5.
            Assert.Equal(new[] { 4, 1 }, SaveGameDataContainer.CompletedLevels);
            Assert.Equal(new Dictionary<string, int> { ["Axe"] = 1 }, SaveGameDataContainer.Weapons);
            Assert.Equal(new Dictionary<string, int> { ["Dino"] = 2 }, SaveGameDataContainer.Mounts);
            Assert.Equal(5, SaveGameDataContainer.Gems);

            // A save whose write fails keeps the slot's file as it was.
            var saved = File.ReadAllText(SavePath);
            // A directory named like the temporary file makes the save throw, and the slot's
            // existing contents must survive unchanged.
            Directory.CreateDirectory(SavePath + ".temp");
            Assert.ThrowsAny<Exception>(SaveGameUtility.Save);
            Assert.Equal(saved, File.ReadAllText(SavePath));
        }

        [Fact]
        public void NoFileIsANewGameDeleteResetsAndACorruptFileLeadsToTheMainMenu()
        {
            // Values set before WorldMap starts with no save file are wiped back to node 1, no
            // gems and no weapons, with no message box shown.
            SaveGameDataContainer.Gems = 7;
            SaveGameDataContainer.CurrentNodeId = 4;
            SaveGameDataContainer.Weapons["Axe"] = 1;
            Start("WorldMap");
            Assert.Equal(0, SaveGameDataContainer.Gems);
            Assert.Equal(1, SaveGameDataContainer.CurrentNodeId);
            Assert.Empty(SaveGameDataContainer.Weapons);
            Assert.Null(Find("Messagebox(Clone)"));

            SaveGameDataContainer.CurrentNodeId = 3;
            SaveGameDataContainer.CompletedLevels.Add(2);
            SaveGameDataContainer.Mounts["Duck"] = 1;
            SaveGameDataContainer.Weapons["Axe"] = 1;
            SaveGameDataContainer.Gems = 9;
            SaveGameUtility.Save();
            // Deleting slot 0 removes the file and resets the container to new-game values.
            SaveGameUtility.DeleteSave(0);
            Assert.False(File.Exists(SavePath));
            Assert.Equal(1, SaveGameDataContainer.CurrentNodeId);
            Assert.Empty(SaveGameDataContainer.CompletedLevels);
            Assert.Empty(SaveGameDataContainer.Mounts);
            Assert.Empty(SaveGameDataContainer.Weapons);
            Assert.Equal(0, SaveGameDataContainer.Gems);
            SaveGameDataContainer.Gems = 3;
            // A second delete, with no file present, leaves Gems at 3, so the reset happens only
            // when a file existed.
            SaveGameUtility.DeleteSave(0);
            Assert.Equal(3, SaveGameDataContainer.Gems);

            // A file that parses but holds only the node id counts as corrupted, and WorldMap
            // shows the save-corrupted message instead of loading it.
            File.WriteAllText(SavePath, "<root><current_node_id>2</current_node_id></root>");
            Start("WorldMap");
            var box = Find("Messagebox(Clone)").GetComponent<AtomicMessagebox>();
            Assert.Equal(Localizer.Get(UILocalizationKeys.StartGameMenu_DialogSaveCorrupted_Text), box.Text);
            // The negative button is hidden, leaving confirmation as the only choice; confirming
            // with Jump_C leads to MainMenu.
            Assert.False(box.NegativeButtonControl.gameObject.activeSelf);
            Do("wait 0.6", "Jump_C", "wait 1.2");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void RecordsKeepOnlyFasterTimesInOneFile()
        {
            Start("MainMenu");
            // With no records file, the menu shows N/A.
            Assert.Equal("N/A", Text("SpeedrunRecord"));
            // Only the lower time is kept for each key. The speedrun stays at 85.5 s because the
            // later 90 is rejected, Axe stays at 50 and Stone drops to 65. Every record lands in
            // records.rcd, the only file in the folder.
            SaveGameUtility.SaveSpeedrunRecord(TimeSpan.FromSeconds(95));
            SaveGameUtility.SaveSpeedrunRecord(TimeSpan.FromSeconds(85.5));
            SaveGameUtility.SaveBossrushRecord(Weapon("Axe"), TimeSpan.FromSeconds(50));
            SaveGameUtility.SaveBossrushRecord(Weapon("Axe"), TimeSpan.FromSeconds(60));
            SaveGameUtility.SaveBossrushRecord(Weapon("Stone"), TimeSpan.FromSeconds(70));
            SaveGameUtility.SaveBossrushRecord(Weapon("Stone"), TimeSpan.FromSeconds(65));
            SaveGameUtility.SaveSpeedrunRecord(TimeSpan.FromSeconds(90));
            Assert.Equal(new[] { "records.rcd" }, Directory.GetFiles("UserData/Saves").Select(Path.GetFileName));

            // Clearing memory before restarting MainMenu shows the values come from records.rcd.
            // The 85.5 s record is shown as minutes, seconds and milliseconds: 01:25.500.
            SaveGameDataContainer.SpeedRunRecord = TimeSpan.Zero;
            SaveGameDataContainer.BossrushRecords.Clear();
            Start("MainMenu");
            Assert.Equal("01:25.500", Text("SpeedrunRecord"));
            Assert.Equal(TimeSpan.FromSeconds(50), SaveGameDataContainer.BossrushRecords["Axe"]);
            Assert.Equal(TimeSpan.FromSeconds(65), SaveGameDataContainer.BossrushRecords["Stone"]);

            // Records whose write fails keep the file as it was.
            var saved = File.ReadAllText("UserData/Saves/records.rcd");
            // The same blocked-temporary-file check as for the slot, applied to the records file.
            Directory.CreateDirectory("UserData/Saves/records.rcd.temp");
            Assert.ThrowsAny<Exception>(() => SaveGameUtility.SaveSpeedrunRecord(TimeSpan.FromSeconds(80)));
            Assert.Equal(saved, File.ReadAllText("UserData/Saves/records.rcd"));
        }

        [Fact]
        public void AZeroRecordCountsAsNone()
        {
            Start("MainMenu");
            // A zero, whether stored for Arrows or saved as the speedrun time, counts as no
            // record, so the nine-minute times below replace it even though zero is smaller.
            SaveGameDataContainer.BossrushRecords["Arrows"] = TimeSpan.Zero;
            SaveGameUtility.SaveSpeedrunRecord(TimeSpan.Zero);
            SaveGameUtility.SaveBossrushRecord(Weapon("Arrows"), TimeSpan.FromMinutes(9));
            SaveGameUtility.SaveSpeedrunRecord(TimeSpan.FromMinutes(9));
            Start("MainMenu");
            Assert.Equal("09:00.000", Text("SpeedrunRecord"));
            Assert.Equal(TimeSpan.FromMinutes(9), SaveGameDataContainer.BossrushRecords["Arrows"]);
        }

        [Fact]
        public void SpeedrunTimesEachBossAndShowsTheResults()
        {
            // Start's second argument picks the run: 0 here leads to speedrun results, and 1 in
            // the boss-rush test leads to a Stone record.
            Start("BossSnake", 0);
            Do("wait 1");
            var timer = SceneSingleton<LevelSpeedrunTimer>.Instance;
            // One second of play counts 50 fixed frames, a 0.02 s fixed step, and the HUD text
            // matches the formatted elapsed time.
            Assert.Equal(50, timer.FixedFramesElapsed);
            Assert.Equal(SpeedrunSession.FormatTime(timer.TimeElapsed), Text("SpeedrunGUI"));
            // With player updates disabled, the count stays at 50, so the timer advances only
            // while the player updates.
            Player.UpdateEnabled = false;
            Do("wait 0.5");
            Assert.Equal(50, timer.FixedFramesElapsed);
            Player.UpdateEnabled = true;
            var snakeTime = SpeedrunSession.FormatTime(timer.TimeElapsed);
            // A 1000-damage hit ends the fight, logs the snake time as level 3 and loads BossHead.
            SceneSingleton<BossLevelManager>.Instance.OnBossHit(1000);
            Assert.True(Printed("Speedrun level 3 time: " + snakeTime));
            Do("wait 1.2");
            Assert.Equal("BossHead", Application.loadedLevelName);
            Do("wait 1");
            var headTime = SceneSingleton<LevelSpeedrunTimer>.Instance.TimeElapsed;
            SceneSingleton<BossLevelManager>.Instance.OnBossHit(1000);
            Do("wait 1.2");

            // Levels 1 and 2 were not played in this run, so they show dashes and Mark-. Both
            // played levels earn MarkS, as does the total, which equals the newly saved speedrun
            // record.
            var rows = Find("Results").GetComponentsInChildren<SpeedrunResultsRow>();
            Assert.Equal(new[] { "--:--.---", "--:--.---", snakeTime, SpeedrunSession.FormatTime(headTime) }, rows.Select(r => r.TextTime));
            Assert.Equal(new[] { "LEVEL 1", "LEVEL 2", "LEVEL 3", "LEVEL 4" }, rows.Select(r => r.TextTitle));
            Assert.Equal(new[] { "Mark-", "Mark-", "MarkS", "MarkS" }, rows.Select(r => r.SpriteResultMark.name));
            var total = Find("Total").GetComponentInChildren<SpeedrunResultsRow>();
            Assert.Equal(SpeedrunSession.FormatTime(SaveGameDataContainer.SpeedRunRecord), total.TextTime);
            Assert.Equal("MarkS", total.SpriteResultMark.name);
            Assert.True(File.Exists("UserData/Saves/records.rcd"));
            // Jump_C leaves the results for SpeedrunFinalScreen with no fade effect left behind,
            // and a later Jump_C returns to MainMenu.
            Do("wait 0.3", "Jump_C", "wait 0.2");
            Assert.Null(UnityEngine.Object.FindObjectOfType<SceneChangeFadeEffect>());
            Assert.Equal("SpeedrunFinalScreen", Application.loadedLevelName);
            Do("wait 1.5", "Jump_C", "wait 1.2");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void BossRushMarksEachLevelAndSavesItsWeaponsRecord()
        {
            Start("BossFish", 1);
            // Each boss is run for 61, 121 and 181 seconds in turn, giving marks A, B and C. The
            // first row is unplayed and shows Mark-, yet the total still earns MarkA.
            foreach (var seconds in new[] { 61, 121, 181 })
            {
                Run(seconds);
                SceneSingleton<BossLevelManager>.Instance.OnBossHit(1000);
                Do("wait 1.2");
            }

            var rows = Find("Results").GetComponentsInChildren<SpeedrunResultsRow>();
            Assert.Equal(new[] { "Mark-", "MarkA", "MarkB", "MarkC" }, rows.Select(r => r.SpriteResultMark.name));
            Assert.Equal("MarkA", Find("Total").GetComponentInChildren<SpeedrunResultsRow>().SpriteResultMark.name);
            SaveGameDataContainer.BossrushRecords.Clear();
            Start("MainMenu");
            // The boss rush stores a record only under Stone and leaves the speedrun record at
            // zero.
            Assert.Equal(new[] { "Stone" }, SaveGameDataContainer.BossrushRecords.Keys);
            Assert.Equal(TimeSpan.Zero, SaveGameDataContainer.SpeedRunRecord);
        }

        [Fact]
        public void BossRushRowsUnlockByTheRequiredWeaponsRecord()
        {
            // BossrushAllowed of 1 together with a Stone record opens Stone and Axe, while Arrows
            // and Boomerang stay locked with the Locked icon.
            SaveGameDataContainer.BossrushAllowed = 1;
            SaveGameDataContainer.BossrushRecords["Stone"] = TimeSpan.FromSeconds(65.12);
            Start("MainMenu");
            Do("wait 0.1");
            var names = new[] { "Stone", "Axe", "Arrows", "Boomerang" };
            Assert.Equal(new[] { true, true, false, false }, names.Select(n => Find(n).GetComponent<Button>().interactable));
            Assert.Equal(new[] { "StoneIcon", "AxeIcon", "Locked", "Locked" }, names.Select(n => Find(n).GetComponent<BossrushWeaponHolder>().Icon.sprite.name));
            Assert.Equal("01:05.120", Text("Record"));
            // Down moves focus to Axe, whose record reads N/A. A further Down stays on Axe because
            // the locked rows do not take focus.
            Do("Down");
            Assert.Equal("Axe", SceneSingleton<FocusManager>.Instance.SelectedObject.name);
            Assert.Equal("N/A", Text("Record"));
            Do("Down");
            Assert.Equal("Axe", SceneSingleton<FocusManager>.Instance.SelectedObject.name);
        }

        [Fact]
        public void BossRushMenuIsLockedUntilAllowed()
        {
            // Without BossrushAllowed set, a Stone record unlocks nothing: the record label is
            // absent, the lock message shows, and Down goes straight to Return.
            SaveGameDataContainer.BossrushRecords["Stone"] = TimeSpan.FromSeconds(65.12);
            Start("MainMenu");
            Do("wait 0.1", "Down");
            Assert.Null(Find("Record"));
            Assert.True(Find("LockMessage").GetComponent<Text>().enabled);
            Assert.Equal("Return", SceneSingleton<FocusManager>.Instance.SelectedObject.name);
            Assert.All(new[] { "Stone", "Axe", "Arrows", "Boomerang" }, n =>
            {
                Assert.False(Find(n).GetComponent<Button>().interactable);
                Assert.Equal("Locked", Find(n).GetComponent<BossrushWeaponHolder>().Icon.sprite.name);
            });
        }
    }
}
