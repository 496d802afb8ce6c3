/*
 * Draws a full-screen black overlay and animates its alpha, fading in to opaque or out to
 * transparent. Init sets the direction. Update moves the alpha each frame using a stopwatch and
 * runs ExecuteOnCompleted once the target is reached. A finished fade-in leaves the overlay in
 * place, so a later fade-out starts from opaque. A finished fade-out removes the canvas, the image
 * and this component.
 */
using System;
using Assets.BelnoFen.GameEngine.Common;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using UnityEngine;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Assets.BelnoFen.Scripts.UI
{
    public class SceneChangeFadeEffect : SceneSingleton<SceneChangeFadeEffect>
    {
        public float FadeDurationSeconds = 0.4f;

        private Canvas canvas;

        private Image canvasImage;

        private float currentAlpha = 1f;

        private int fadeDirection = -1;

        private bool isInitialized;

        private Stopwatch stopWatch;

        private float targetAlpha;

        public Action ExecuteOnCompleted { get; set; }

        public bool IsFadeIn { get; private set; }

        public void Init(bool isFadeIn)
        {
            this.stopWatch = new Stopwatch();
            this.stopWatch.Reset();
            this.stopWatch.Stop();

            // Only the first Init sets the starting alpha. Later calls continue from the current
            // alpha, so a fade-out after a fade-in starts at 1.
            if (!this.isInitialized)
            {
                this.isInitialized = true;
                this.currentAlpha = isFadeIn ? 0 : 1;
                this.SetColor();
            }

            this.targetAlpha = isFadeIn ? 1 : 0;
            this.fadeDirection = isFadeIn ? +1 : -1;
            this.IsFadeIn = isFadeIn;
            Global.Logger.Write((isFadeIn ? "Fade in" : "Fade out") + " started");
        }

        private void Awake()
        {
            this.canvas = this.gameObject.AddComponent<Canvas>();
            this.canvasImage = this.gameObject.AddComponent<Image>();
            this.canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // The high sorting order keeps this overlay above screen-space overlay canvases with a
            // lower order.
            this.canvas.sortingOrder = 1000;
        }

        private void SetColor()
        {
            this.canvasImage.color = new Color(0, 0, 0, currentAlpha);
        }

        private void Update()
        {
            var deltaTime = (float)this.stopWatch.Elapsed.TotalSeconds;
            // Frame time is capped at 1/60 s, so one long frame cannot jump the fade. The first
            // Update after Init reads zero from the stopped stopwatch.
            const float maxDeltaTimeToSkip = 1f / 60;
            if (deltaTime > maxDeltaTimeToSkip)
            {
                deltaTime = maxDeltaTimeToSkip;
            }

            this.stopWatch.Reset();
            this.stopWatch.Start();

            // With the default 0.4 s, each capped frame adds (1/60)/0.4 ≈ 0.042, which is about 24
            // frames.
            this.currentAlpha += this.fadeDirection * deltaTime / this.FadeDurationSeconds;
            this.currentAlpha = Mathf.Clamp01(this.currentAlpha);

            this.SetColor();
            if (Math.Abs(this.currentAlpha - this.targetAlpha) > 0.01f)
            {
                return;
            }

            Global.Logger.Write((IsFadeIn ? "Fade in" : "Fade out") + " completed");

            if (!this.IsFadeIn)
            {
                Global.Logger.Write("Destroying fade effect component");

                this.stopWatch.Stop();
                Destroy(this.canvas);
                Destroy(this.canvasImage);
                this.enabled = false;
                // Unity's Destroy takes effect at the end of the frame, so the completion action
                // below still runs.
                Destroy(this);
            }

            if (this.ExecuteOnCompleted != null)
            {
                this.ExecuteOnCompleted();
                this.ExecuteOnCompleted = null;
            }
        }
    }
}
