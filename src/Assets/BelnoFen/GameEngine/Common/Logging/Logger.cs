using UnityEngine;

namespace Assets.BelnoFen.GameEngine.Common.Logging
{
    /// <summary>
    /// Writes lines with their severity to the engine's log; warnings go to the warning log.
    /// </summary>
    public class Logger
    {
        public void Write(string message)
        {
            this.Write(message, LogSeverity.Info);
        }

        public void Write(string message, LogSeverity severity)
        {
            var line = "[" + severity + "] " + message;

            if (severity == LogSeverity.Warning)
            {
                Debug.LogWarning(line);
                return;
            }

            Debug.Log(line);
        }
    }
}
