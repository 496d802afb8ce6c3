/*
 * Returns the base folder for static game data on the running platform: the app's data folder on
 * macOS (editor or player), the current directory on Windows (editor or player) and the Linux
 * player. Any other platform, including the Linux editor, throws.
 */
using UnityEngine;

namespace Assets.BelnoFen.Scripts.Helpers
{
    using Assets.BelnoFen.GameEngine.Common.Helpers;

    public static class PathsHelperUnity
    {
        public static string GetStaticDataPathForCurrentPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return Application.dataPath;

                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return PathHelper.CurrentDirectory;

                case RuntimePlatform.LinuxPlayer:
                    return PathHelper.CurrentDirectory;
                
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
