using UnityEngine;
using PlatformRuntime = UnityEngine.RuntimePlatform;

namespace Assets.BelnoFen.Scripts.Helpers
{
    using Assets.BelnoFen.GameEngine.Common.Helpers;

    public static class PathsHelperUnity
    {
        /// <summary>
        /// Only macOS, Windows and Linux are handled; any other platform throws, so adding a target
        /// needs a new case here.
        /// </summary>
        public static string GetStaticDataPathForCurrentPlatform()
        {
            switch (Application.platform)
            {
                case PlatformRuntime.OSXEditor:
                case PlatformRuntime.OSXPlayer:
                    // On macOS the data sits under the application's data path rather than the
                    // working directory.
                    return Application.dataPath;

                case PlatformRuntime.WindowsPlayer:
                case PlatformRuntime.WindowsEditor:
                    return PathHelper.CurrentDirectory;

                case PlatformRuntime.LinuxPlayer:
                    return PathHelper.CurrentDirectory;
                
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
