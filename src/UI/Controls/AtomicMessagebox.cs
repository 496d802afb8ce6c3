/*
 * Modal message box built from a prefab with a text body, a scrollable area, and positive and
 * negative buttons. ShowMessage instantiates the prefab held by ControlsPrefabs, fills the text,
 * actions and custom labels through the property setters, and then focuses a button through
 * FocusManager. Each frame, Update turns confirm keys into a button action and held Up or Down
 * into scrollbar steps. Closing and both actions are gated by InputDelay, measured from the time
 * recorded in Start.
 */
using System;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.Enums;
using Assets.BelnoFen.Scripts.Input;
using Assets.BelnoFen.Scripts.UI.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.UI.Controls
{
    public class AtomicMessagebox : MonoBehaviour
    {
        public AtomicScrollbar AtomicScrollbar;

        public Scrollbar ControlScrollbar;

        public ScrollRect ControlScrollRect;

        public Button NegativeButtonControl;

        public Button PositiveButtonControl;

        public Text TextControl;

        private float inputDelay;

        private Action negativeButtonAction;

        private string negativeButtonCustomText;

        private string positiveButtonCustomText;

        private float showedTime;

        /// <summary>
        /// Seconds after Start during which button actions and Close are ignored. For example, with
        /// a delay of 0.5 and the box shown at 10.0, a press at 10.3 does nothing.
        /// </summary>
        public float InputDelay
        {
            get
            {
                return this.inputDelay;
            }

            set
            {
                this.inputDelay = value;
            }
        }

        public bool IsFocusOnPositiveButton { get; set; }

        public Action NegativeButtonAction
        {
            get
            {
                return this.negativeButtonAction;
            }

            set
            {
                // A null action deactivates the negative button, so a box with no negative action
                // shows only the positive one.
                this.negativeButtonAction = value;
                this.NegativeButtonControl.gameObject.SetActive(value != null);
            }
        }

        public string NegativeButtonCustomText
        {
            get
            {
                return this.negativeButtonCustomText;
            }

            // Null keeps the localized label. Any other value disables the AtomicLocalizeText
            // under the button and writes this text instead; setting null later does not re-enable
            // it.
            set
            {
                this.negativeButtonCustomText = value;

                if (this.negativeButtonCustomText != null)
                {
                    this.NegativeButtonControl.GetComponentInChildren<AtomicLocalizeText>().enabled = false;
                    this.NegativeButtonControl.GetComponentInChildren<Text>().text = this.negativeButtonCustomText;
                }
            }
        }

        /// <summary>
        /// Unlike the negative action, a null value here leaves the positive button shown.
        /// </summary>
        public Action PositiveButtonAction { get; set; }

        public string PositiveButtonCustomText
        {
            get
            {
                return this.positiveButtonCustomText;
            }

            set
            {
                this.positiveButtonCustomText = value;

                if (this.positiveButtonCustomText != null)
                {
                    this.PositiveButtonControl.GetComponentInChildren<AtomicLocalizeText>().enabled = false;
                    this.PositiveButtonControl.GetComponentInChildren<Text>().text = this.positiveButtonCustomText;
                }
            }
        }

        public string Text
        {
            get
            {
                return this.TextControl.text;
            }

            set
            {
                this.TextControl.text = value;
            }
        }

        /// <summary>
        /// Every property is assigned before BringToFront, because it reads IsFocusOnPositiveButton
        /// and the button states the setters just changed. Start has not run yet, so the input
        /// delay counts from Start, not from this call.
        /// </summary>
        public static AtomicMessagebox ShowMessage(
            string text,
            Action positiveButtonAction = null,
            Action negativeButtonAction = null,
            string positiveButtonCustomText = null,
            string negativeButtonCustomText = null,
            bool isFocusOnPositiveButton = true)
        {
            var instance = Instantiate(SceneSingleton<ControlsPrefabs>.Instance.MessageboxPrefab);
            instance.Text = text;
            instance.PositiveButtonAction = positiveButtonAction;
            instance.NegativeButtonAction = negativeButtonAction;
            instance.PositiveButtonCustomText = positiveButtonCustomText;
            instance.NegativeButtonCustomText = negativeButtonCustomText;
            instance.IsFocusOnPositiveButton = isFocusOnPositiveButton;

            instance.BringToFront();

            return instance;
        }

        public void Close()
        {
            if (this.CanBeClosed())
            {
                Destroy(this.gameObject);
            }
        }

        public void DisableScrolling()
        {
            // disable scrolling
            this.ControlScrollbar.gameObject.SetActive(false);
            this.ControlScrollRect.enabled = false;

            // align text to the center
            var textTransform = this.TextControl.rectTransform;
            // A center pivot, with both anchors at mid height stretched across the width and a
            // zero offset, puts the text in the vertical middle.
            textTransform.pivot = new Vector2(0.5f, 0.5f);
            textTransform.anchorMin = new Vector2(0.0f, 0.5f);
            textTransform.anchorMax = new Vector2(1.0f, 0.5f);
            textTransform.anchoredPosition = Vector2.zero;
        }

        public void ExecuteNegativeAction()
        {
            // Both execute methods run the action and then Close. Inside the delay neither
            // happens, so the press has no effect.
            if (this.negativeButtonAction != null
                && this.CanBeClosed())
            {
                this.negativeButtonAction();
            }

            this.Close();
        }

        public void ExecutePositiveAction()
        {
            if (this.PositiveButtonAction != null
                && this.CanBeClosed())
            {
                this.PositiveButtonAction();
            }

            this.Close();
        }

        private void BringToFront()
        {
            // Falls back to the negative button when the positive one is inactive or
            // IsFocusOnPositiveButton is false.
            if (this.PositiveButtonControl.isActiveAndEnabled && this.IsFocusOnPositiveButton)
            {
                FocusManager.Focus(this.PositiveButtonControl);
                return;
            }

            FocusManager.Focus(this.NegativeButtonControl);
        }

        private bool CanBeClosed()
        {
            return Time.time - this.showedTime >= this.inputDelay;
        }

        private void Start()
        {
            // when AtomicMessagebox appear on some action we need to disable closing by input
            // because of holded input
            this.showedTime = Time.time;
        }

        private void Update()
        {
            // Jump_C and Start confirm the box: with a negative action set they run it, otherwise
            // they run the positive one.
            if (GameInput.IsGameKeyDown(GameKey.Jump_C) || GameInput.IsGameKeyDown(GameKey.Start))
            {
                if (this.negativeButtonAction != null)
                {
                    this.ExecuteNegativeAction();
                    return;
                }

                this.ExecutePositiveAction();
                return;
            }

            // scroll
            if (GameInput.IsGameKeyHold(GameKey.Up))
            {
                // Up wins when Up and Down are both held; the scrollbar itself limits how often a
                // step happens.
                this.AtomicScrollbar.ScrollUp();
                return;
            }

            if (GameInput.IsGameKeyHold(GameKey.Down))
            {
                this.AtomicScrollbar.ScrollDown();
            }
        }
    }
}
