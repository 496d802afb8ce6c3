using System;
using System.IO;
using System.Linq;
using Assets.BelnoFen.Scripts.DataObjects;
using Assets.BelnoFen.Scripts.Models.Player;
using Assets.BelnoFen.Scripts.UI;
using GameHost;
using UnityEngine;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Each test starts the host's scenes as the program does, in a new game folder of its own
    /// (a temporary copy of the static data; saves and screenshots are written there).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            FinishSceneSwitch();
            Directory.CreateDirectory(Path.Combine(this.Folder, "Data"));
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data")))
            {
                File.Copy(file, Path.Combine(this.Folder, "Data", Path.GetFileName(file)));
            }

            Directory.SetCurrentDirectory(this.Folder);

            // A new process: no session, no progress in memory.
            GameSessionModel.PlayerModel = null;
            GameSessionModel.MountModel = null;
            GameSessionModel.TempGems = 0;
            GameSessionModel.ComeBackFromShopData = null;
            GameSessionModel.CurrentSceneId = null;
            GameSessionModel.SpawnWeapon = null;
            GameSessionModel.SpawnMount = null;
            GameSessionModel.SpeedrunSession = null;
            SaveGameDataContainer.Reset();
            SaveGameDataContainer.SpeedRunRecord = TimeSpan.Zero;
            SaveGameDataContainer.BossrushAllowed = 0;
            SaveGameDataContainer.BossrushRecords.Clear();
        }

        protected static PlayerModel Player
        {
            get { return GameSessionModel.MountModel ?? GameSessionModel.PlayerModel; }
        }

        public void Dispose()
        {
            FinishSceneSwitch();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Directory.Delete(this.Folder, true);
        }

        protected static void Start(string scene, int course = -1)
        {
            Scenes.Start(scene, course);
        }

        /// <summary>Runs the host's typed commands, e.g. "touch Gem", "wait 2", "Up".</summary>
        protected static void Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Program.Execute(command);
            }
        }

        protected static void Run(float seconds)
        {
            Program.Wait(seconds);
        }

        protected static GameObject Find(string name)
        {
            return Host.Find(name);
        }

        protected static bool Printed(string text)
        {
            return Host.Lines.Any(line => line.Contains(text));
        }

        protected static int CountPrinted(string text)
        {
            return Host.Lines.Count(line => line.Contains(text));
        }

        /// <summary>A scene switch left running would keep the game's input captured.</summary>
        private static void FinishSceneSwitch()
        {
            for (var i = 0; i < 300 && UnityEngine.Object.FindObjectOfType<SceneChangeFadeEffect>() != null; i++)
            {
                Program.Step();
            }
        }
    }
}
