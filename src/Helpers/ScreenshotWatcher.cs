/*
 * Takes a screenshot when the screenshot key is pressed, saves it as a timestamped PNG in the
 * screenshots folder, logs the path, and then shows the captured notice once the frame ends. If an
 * earlier notice is still on screen, the first frame only destroys it and sets a flag. A later
 * frame takes the picture once the notice is gone, so the capture waits until that notice has been
 * removed.
 */
namespace Assets.BelnoFen.Scripts.Helpers
{
    using System;
    using System.Collections;
    using System.IO;
    using Assets.BelnoFen.GameEngine.Common;
    using Assets.BelnoFen.GameEngine.Common.Helpers;
    using Assets.BelnoFen.GameEngine.Common.Logging;
    using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
    using Assets.BelnoFen.Scripts.Enums;
    using Assets.BelnoFen.Scripts.Input;
    using UnityEngine;

    public class ScreenshotWatcher : MonoBehaviour
    {
        /// <summary>
        /// Set while a frame or more passes for the old notice to be destroyed, so LateUpdate keeps
        /// going after the key is released.
        /// </summary>
        private bool isAwaitingScreenshot;
        
        private void LateUpdate()
        {
            if (!GameInput.IsGameKeyDown(GameKey.Screenshot, true)
                && !this.isAwaitingScreenshot)
            {
                return;
            }

            if (SceneSingleton<ScreenshotCapturedMessage>.Instance)
            {
                if (!this.isAwaitingScreenshot)
                {
                    this.isAwaitingScreenshot = true;
                    // destroy the previous screenshot message
                    Destroy(SceneSingleton<ScreenshotCapturedMessage>.Instance.gameObject);
                }
                return;
            }

            var screenshotsFolder = PathHelper.ScreenshotsFolder;
            FileHelper.CreateDirectoryIfNotExists(screenshotsFolder);
            var time = DateTime.Now.ToString("yyyy-MMM-dd_HH-mm-ss");
            var screenshotPath = $"{screenshotsFolder}{Path.DirectorySeparatorChar}Dinocide_Screenshot_{time}.png";
            Application.CaptureScreenshot(screenshotPath);
            Global.Logger.Write("Screenshot captured: " + screenshotPath, LogSeverity.Important);
            this.isAwaitingScreenshot = false;
            this.StartCoroutine(this.ShowMessage());
        }

        /// <summary>
        /// Held back until the end of the frame, so the new notice is spawned after this frame's
        /// capture request.
        /// </summary>
        private IEnumerator ShowMessage()
        {
            yield return new WaitForEndOfFrame();
            ScreenshotCapturedMessage.Show();
        }
    }
}
