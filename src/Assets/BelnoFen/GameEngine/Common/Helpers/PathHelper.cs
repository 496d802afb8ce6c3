using System.IO;

namespace Assets.BelnoFen.GameEngine.Common.Helpers
{
    /// <summary>
    /// Folders of the game: the working directory, and the writable data folder "UserData" in it
    /// (saves, screenshots).
    /// </summary>
    public static class PathHelper
    {
        private const string DynamicDataFolderName = "UserData";

        public static string CurrentDirectory
        {
            get { return Directory.GetCurrentDirectory(); }
        }

        public static string ScreenshotsFolder
        {
            get { return GetAbsolutePathAtDynamicData("Screenshots"); }
        }

        public static string GetAbsolutePathAtDynamicData(string relativePath)
        {
            return Path.Combine(CurrentDirectory, DynamicDataFolderName, relativePath);
        }
    }
}
