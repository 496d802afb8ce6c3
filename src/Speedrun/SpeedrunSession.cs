using System;
using System.Collections.Generic;
using System.Linq;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Interfaces;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    /// <summary>
    /// One timed run over a course of levels (course 0: speedrun; course 1: boss rush with
    /// PlayerWeapon). Each finished level stores its time, then the next level loads; after the
    /// last one the final screen shows.
    /// </summary>
    public class SpeedrunSession
    {
        /// <summary>
        /// The scenes of the course, in order. Both courses run the four bosses.
        /// </summary>
        private static readonly string[] CourseLevels = { "BossLava", "BossFish", "BossSnake", "BossHead" };

        /// <summary>
        /// Upper time bounds of the marks, e.g. 75 s gives "A"; slower than the last one gives "C".
        /// </summary>
        private static readonly KeyValuePair<TimeSpan, string>[] MarkLimits =
        {
            new KeyValuePair<TimeSpan, string>(TimeSpan.FromSeconds(60), "S"),
            new KeyValuePair<TimeSpan, string>(TimeSpan.FromSeconds(120), "A"),
            new KeyValuePair<TimeSpan, string>(TimeSpan.FromSeconds(180), "B"),
        };

        private const string SlowestMark = "C";

        private const string NoTimeMark = "-";

        private readonly Dictionary<int, TimeSpan> timeElapsedPerLevel = new Dictionary<int, TimeSpan>();

        private BaseWeaponModel playerWeapon;

        public SpeedrunSession(int courseId)
        {
            this.SpeedrunCourseId = courseId;

            for (var level = 0; level < CourseLevels.Length; level++)
            {
                this.timeElapsedPerLevel[level] = TimeSpan.Zero;
            }
        }

        public int SpeedrunCourseId { get; private set; }

        /// <summary>
        /// The weapon of a boss rush. Setting it also makes it the weapon the player spawns with,
        /// for the first level of the course.
        /// </summary>
        public BaseWeaponModel PlayerWeapon
        {
            get
            {
                return this.playerWeapon;
            }

            set
            {
                this.playerWeapon = value;
                this.SetSpawnWeapon();
            }
        }

        /// <summary>
        /// e.g. 65.12 s gives "01:05.120".
        /// </summary>
        public static string FormatTime(TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}.{2:000}", (int)time.TotalMinutes, time.Seconds, time.Milliseconds);
        }

        /// <summary>
        /// Stores the level timer's time for the loaded level, then loads the next level of the
        /// course, or the final screen after the last one.
        /// </summary>
        public void OnLevelFinished()
        {
            var level = Array.IndexOf(CourseLevels, Application.loadedLevelName);
            if (level < 0)
            {
                Global.Logger.Write("Level is not part of the speedrun course: " + Application.loadedLevelName, LogSeverity.Warning);
                return;
            }

            var timer = SceneSingleton<LevelSpeedrunTimer>.Instance;
            this.timeElapsedPerLevel[level] = timer == null ? TimeSpan.Zero : timer.TimeElapsed;
            Global.Logger.Write("Speedrun level " + (level + 1) + " time: " + FormatTime(this.timeElapsedPerLevel[level]), LogSeverity.Important);

            if (level + 1 < CourseLevels.Length)
            {
                this.SetSpawnWeapon();
                SceneManager.LoadScene(CourseLevels[level + 1]);
                return;
            }

            SpeedrunFinalScreen.Show();
        }

        public Dictionary<int, TimeSpan> GetTimeElapsedPerLevel()
        {
            return new Dictionary<int, TimeSpan>(this.timeElapsedPerLevel);
        }

        public Dictionary<int, string> GetMarksPerLevel()
        {
            return this.timeElapsedPerLevel.ToDictionary(t => t.Key, t => GetMark(t.Value));
        }

        public TimeSpan GetTotalTime()
        {
            return this.timeElapsedPerLevel.Values.Aggregate(TimeSpan.Zero, (total, time) => total + time);
        }

        /// <summary>
        /// The mark of the average level time.
        /// </summary>
        public string GetTotalMark()
        {
            var totalTime = this.GetTotalTime();

            return GetMark(TimeSpan.FromTicks(totalTime.Ticks / CourseLevels.Length));
        }

        /// <summary>
        /// Random level times between 30 s and 4 min, for showing the final screen without a run.
        /// </summary>
        public void GenerateTestData()
        {
            for (var level = 0; level < CourseLevels.Length; level++)
            {
                this.timeElapsedPerLevel[level] = TimeSpan.FromMilliseconds(
                    GameEngine.Common.Utils.Random.Range(30000, 240000));
            }
        }

        /// <summary>
        /// "-" for no time, else the first mark whose limit the time does not exceed.
        /// </summary>
        private static string GetMark(TimeSpan time)
        {
            if (time <= TimeSpan.Zero)
            {
                return NoTimeMark;
            }

            foreach (var limit in MarkLimits)
            {
                if (time <= limit.Key)
                {
                    return limit.Value;
                }
            }

            return SlowestMark;
        }

        /// <summary>
        /// A boss rush starts every level with its weapon.
        /// </summary>
        private void SetSpawnWeapon()
        {
            if (this.SpeedrunCourseId == 1)
            {
                GameSessionModel.SpawnWeapon = this.playerWeapon;
            }
        }
    }
}
