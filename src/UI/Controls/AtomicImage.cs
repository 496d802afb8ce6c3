using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    /// <summary>
    /// Swaps the Image sprite according to focus.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class AtomicImage : MonoBehaviour, IAtomicFocusableControl
    {
        private Image image;

        private bool isFocused;

        private bool isStarted;

        /// <summary>
        /// Gets or sets a sprite when the value is focused
        /// </summary>
        public Sprite SpriteFocused;

        /// <summary>
        /// Gets or sets a sprite when the value isn't focused
        /// </summary>
        public Sprite SpriteUnfocused;

        public bool IsFocused
        {
            get
            {
                return this.isFocused;
            }

            set
            {
                // Setting the same value again does nothing, so sprite assignment happens only on
                // a real change.
                if (this.IsFocused == value)
                {
                    // old value, ignore
                    return;
                }

                this.isFocused = value;
                this.UpdateStyle();
            }
        }

        private void Start()
        {
            this.image = this.GetComponent<Image>();
            this.isStarted = true;
            this.UpdateStyle();
        }

        private void UpdateStyle()
        {
            // Focus may be set before Start has cached the Image; Start then applies whatever
            // state was set.
            if (!this.isStarted)
            {
                return;
            }

            this.image.sprite = this.IsFocused
                                    ? this.SpriteFocused
                                    : this.SpriteUnfocused;
        }
    }
}
