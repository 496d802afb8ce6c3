/*
 * Counts physics steps for the level while the active model has updates enabled, and turns that
 * count into elapsed time. The active model is the mount if there is one, otherwise the player.
 * Stretches with updates disabled add nothing.
 */
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.UI;
using System;
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class LevelSpeedrunTimer : SceneSingleton<LevelSpeedrunTimer>
    {
        private int fixedFramesElapsed;

        public int FixedFramesElapsed
        {
            get
            {
                return this.fixedFramesElapsed;
            }
        }

        public TimeSpan TimeElapsed
        {
            get
            {
                // Example: 3000 steps at a fixed step of 0.02 s give 60 s; the current step length
                // is applied to every counted step.
                return TimeSpan.FromSeconds((double)this.fixedFramesElapsed * Time.fixedDeltaTime);
            }
        }

        public void FixedUpdate()
        {
            var playerModel = GameSessionModel.MountModel ?? GameSessionModel.PlayerModel;
            if (playerModel.UpdateEnabled)
            {
                this.fixedFramesElapsed++;
            }
        }

        void Start()
        {
            global::Global.Logger.Write("Speedrun timer started", LogSeverity.Warning);
        }
    }
}
