using UnityEngine;

namespace Assets.BelnoFen.Scripts.UI
{
    /// <summary>
    /// Pausing stops game time: the time scale is 0 while paused, so timed waits, fixed updates and
    /// movement halt while Update still reads input.
    /// </summary>
    public static class PauseManager
    {
        public static bool GameIsPaused
        {
            get { return Time.timeScale == 0f; }
        }

        public static void PauseGame()
        {
            Time.timeScale = 0f;
        }

        public static void UnpauseGame()
        {
            Time.timeScale = 1f;
        }
    }
}
