/*
 * Drives a Scrollbar from controller input in fixed steps of ScrollSpeed, playing a focus sound
 * per step. When AutoHideArrows is set, it shows each arrow button only while there is room to
 * move that way. Steps are throttled by a static frame counter, so every AtomicScrollbar shares
 * one throttle.
 */
using Assets.BelnoFen.GameEngine.Common.Unity.Audio;
using Assets.BelnoFen.Scripts.Enums.Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    [RequireComponent(typeof(Scrollbar))]
    [ExecuteInEditMode]
    public class AtomicScrollbar : MonoBehaviour
    {
        /// <summary>
        /// Minimum fast scroll skip for a controller (frames in between the scrolls)
        /// </summary>
        public const int MinimumFramesBetweenScroll = 5;

        /// <summary>
        /// Gets or sets the speed of the controller (0-1)
        /// </summary>
        public const float ScrollSpeed = 0.1f;

        private static int lastScrollFrameNumber;

        public bool AutoHideArrows;

        public Button ButtonArrowDown;

        public Button ButtonArrowUp;

        private Scrollbar scrollbar;

        public float Value
        {
            get
            {
                return this.scrollbar.value;
            }

            set
            {
                // Equal values return early, so UpdateButtons runs only on a real change.
                if (this.scrollbar.value == value)
                {
                    // old value, ignore
                    return;
                }

                this.scrollbar.value = value;
                this.UpdateButtons();
            }
        }

        public void ScrollDown()
        {
            // The end check comes before SkipScrollNow, so a blocked scroll at the limit does not
            // use up the throttle slot.
            if (this.scrollbar.value <= 0)
            {
                // reached the bottom
                return;
            }

            if (SkipScrollNow())
            {
                return;
            }

            // Scrollbar keeps its value within 0 to 1, so a step down from 0.05 lands on 0.
            this.scrollbar.value -= ScrollSpeed;

            AudioSystem.PlaySound(SoundUI.MenuItemFocused);

            this.UpdateButtons();
        }

        public void ScrollUp()
        {
            if (this.scrollbar.value >= 1.0f)
            {
                // reached the top
                return;
            }

            if (SkipScrollNow())
            {
                return;
            }

            this.scrollbar.value += ScrollSpeed;

            AudioSystem.PlaySound(SoundUI.MenuItemFocused);

            this.UpdateButtons();
        }

        private static bool SkipScrollNow()
        {
            var frameCount = Time.frameCount;
            // With the last scroll at frame 100, frames 101 to 105 are skipped, and frame 106
            // scrolls and becomes the new mark.
            var diff = frameCount - lastScrollFrameNumber;

            if (diff <= MinimumFramesBetweenScroll)
            {
                return true;
            }

            lastScrollFrameNumber = frameCount;
            return false;
        }

        private void Awake()
        {
            this.scrollbar = this.GetComponent<Scrollbar>();
        }

        private void Start()
        {
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Arrows are left as they are when AutoHideArrows is off.
            if (!this.AutoHideArrows)
            {
                return;
            }

            this.ButtonArrowDown.gameObject.SetActive(this.scrollbar.value > 0);
            this.ButtonArrowUp.gameObject.SetActive(this.scrollbar.value < 1);
        }
    }
}
