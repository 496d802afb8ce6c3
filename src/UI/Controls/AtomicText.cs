/*
 * Styles a Text and its Shadow from the AtomicTextStylesManager entry named by StyleId, picking
 * the active or inactive style by focus. Start caches both components, fixes the shadow offset and
 * applies the first style. Later focus changes and StyleId edits, also in the editor, re-apply it
 * through Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    [RequireComponent(typeof(Text))]
    [RequireComponent(typeof(Shadow))]
    [ExecuteInEditMode]
    public class AtomicText : MonoBehaviour, IAtomicFocusableControl
    {
        /// <summary>
        /// Shadow distance constant setting
        /// </summary>
        private static readonly Vector2 DefaultShadowDistance = new Vector2(1, -1);

        private bool isFocused;

        private bool isStarted;

        private AtomicTextStyleId lastStyleId;

        private Shadow shadow;

        private Text text;

        /// <summary>
        /// Text style id
        /// </summary>
        public AtomicTextStyleId StyleId;

        public bool IsFocused
        {
            get
            {
                return this.isFocused;
            }

            set
            {
                // Setting the same value skips the restyle.
                if (this.IsFocused == value)
                {
                    // old value, ignore
                    return;
                }

                this.isFocused = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Updates the control style
        /// </summary>
        public void Refresh()
        {
            if (!this.isStarted)
            {
                // control wasn't started yet. its state will be loaded on Start() method
                return;
            }

            try {
                // Unknown style or font ids make the dictionary lookups throw; the error is logged
                // below with this object as context.
                var textStyleSet = AtomicTextStylesManager.GetStyleSet(this.StyleId);
                var currentStyle = textStyleSet.GetCurrentStyle(this.IsFocused);
                var fontSet = currentStyle.GetFont();

                this.text.color = currentStyle.TextColor;
                this.text.font = fontSet.Font;
                this.text.fontSize = textStyleSet.FontSize;
                this.text.fontStyle = fontSet.FontStyle;
                this.shadow.effectColor = currentStyle.ShadowColor;
                // Recorded only after every assignment succeeds, so a failing StyleId keeps Update
                // calling Refresh, and logging, each frame.
                this.lastStyleId = this.StyleId;
            } catch (Exception e) {
                Debug.LogError($"Problem with AtomicText \"{this.text.text}\"{Environment.NewLine}{e}", this);
            }
        }

        private void OnEnable()
        {
        }

        private void Start()
        {
            this.text = this.GetComponent<Text>();
            this.shadow = this.GetComponent<Shadow>();
            // Every AtomicText gets the same shadow offset, one unit right and one down.
            this.shadow.effectDistance = DefaultShadowDistance;
            this.isStarted = true;
            this.Refresh();
        }

        private void Update()
        {
            // detect enum change
            if (this.lastStyleId == this.StyleId)
            {
                return;
            }

            this.Refresh();
        }
    }
}
