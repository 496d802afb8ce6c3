/*
 * Each frame, writes the scene's level timer elapsed time, formatted by SpeedrunSession, into the
 * text control.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class SpeedrunGUICotroller : MonoBehaviour
    {
        public Text TimeTextControl;

        void Update()
        {
            var elapsedTimeSpan = SceneSingleton<LevelSpeedrunTimer>.Instance.TimeElapsed;
            this.TimeTextControl.text = SpeedrunSession.FormatTime(elapsedTimeSpan);
        }
    }
}
