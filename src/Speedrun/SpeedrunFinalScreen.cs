/*
 * Builds the end-of-run results screen from the session's speedrun data. Start maps each mark name
 * to its sprite and focuses the first button. It then adds one row per level and a total row, each
 * with a formatted time or a dashed placeholder plus a mark icon. A positive total is saved as a
 * record for the run's course, and the continue button returns to the main menu only after a short
 * delay.
 */
using Assets.BelnoFen.Scripts.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class SpeedrunFinalScreen : MonoBehaviour
    {
        /// <summary>
        /// Shown instead of a time when the elapsed span is zero or negative.
        /// </summary>
        private const string NoTimeText = "--:--.---";

        public MarkSpriteBinding[] MarkSpriteArray;

        public Transform ResultsTotalVerticalGroupTransform;

        public Transform ResultsVerticalGroupTransform;

        public SpeedrunResultsRow SpeedrunResultsRowPrefab;

        private Dictionary<string, Sprite> markSpriteDictionary;

        private float timeStarted;

        public static void Show()
        {
            SceneManager.LoadScene("SpeedrunFinalScreen");
        }

        public void OnContinueButtonClick()
        {
            // make sure the game won't exit on clicking on an invisible button
            if (Time.realtimeSinceStartup - this.timeStarted < 2)
            {
                return;
            }

            SceneManager.LoadScene("MainMenu");
        }

        void AddResultsRow(string time, string title, string mark, Transform parent)
        {
            var instance = Instantiate(this.SpeedrunResultsRowPrefab);
            instance.TextTime = time;
            instance.TextTitle = title;
            // The mark must be a key built from MarkSpriteArray, or the lookup throws.
            instance.SpriteResultMark = this.markSpriteDictionary[mark];
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            instance.transform.SetParent(parent, false);
        }

        void Start()
        {
            // Duplicate Mark values make ToDictionary throw.
            this.markSpriteDictionary = this.MarkSpriteArray.ToDictionary(m => m.Mark,
                                                                          m => m.Sprite);

            this.timeStarted = Time.realtimeSinceStartup;
            FocusManager.Focus(this.GetComponentInChildren<Button>());

            var speedrunSession = GameSessionModel.SpeedrunSession;
            if (speedrunSession == null)
            {
                // Outside the editor a missing session is an error; the editor builds test data so
                // the screen can be opened on its own.
                if (!Application.isEditor)
                {
                    throw new Exception("No speedrun session available");
                }

                speedrunSession = new SpeedrunSession(0);
                speedrunSession.GenerateTestData();
            }

            // add level scores
            var marksPerLevelDictionary = speedrunSession.GetMarksPerLevel();
            var timePerLevelDictionary = speedrunSession.GetTimeElapsedPerLevel();
            var levelsCount = timePerLevelDictionary.Count;
            // Levels are read by index 0 to Count−1, so both dictionaries need a key for each
            // index in that range; titles count from 1.
            for (var level = 0; level < levelsCount; level++)
            {
                var timeElapsed = timePerLevelDictionary[level];
                var timeText = timeElapsed.Ticks > 0
                                   ? SpeedrunSession.FormatTime(timeElapsed)
                                   : SpeedrunFinalScreen.NoTimeText;
                var mark = marksPerLevelDictionary[level];
                this.AddResultsRow(timeText, $"LEVEL {level + 1}", mark, this.ResultsVerticalGroupTransform);
            }

            // add total
            var timeSpan = speedrunSession.GetTotalTime();
            if (timeSpan.Ticks > 0)
            {
                // Course 0 saves the overall speedrun record and course 1 a bossrush record for
                // the session's weapon; other course ids save nothing.
                switch (speedrunSession.SpeedrunCourseId)
                {
                    case 0:
                        SaveGameUtility.SaveSpeedrunRecord(timeSpan);
                        break;
                    case 1:
                        SaveGameUtility.SaveBossrushRecord(GameSessionModel.SpeedrunSession.PlayerWeapon, timeSpan);
                        break;
                }
            }
            var totalTimeText = timeSpan.Ticks > 0
                                    ? SpeedrunSession.FormatTime(timeSpan)
                                    : SpeedrunFinalScreen.NoTimeText;
            var totalMark = speedrunSession.GetTotalMark();
            this.AddResultsRow(totalTimeText, "TOTAL", totalMark, this.ResultsTotalVerticalGroupTransform);
        }
    }
}
