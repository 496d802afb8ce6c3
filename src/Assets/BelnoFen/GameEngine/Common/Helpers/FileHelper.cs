/*
 * Thin file-system wrappers: the directory and delete helpers check for existence first, so an
 * existing folder or a missing file is left alone without error, and the move passes its overwrite
 * flag straight to File.Move.
 */
using System.IO;

namespace Assets.BelnoFen.GameEngine.Common.Helpers
{
    public static class FileHelper
    {
        public static void CreateDirectoryIfNotExists(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public static void DeleteFileIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Without overwrite, an existing target file makes the move throw.
        /// </summary>
        public static void MoveFile(string sourcePath, string targetPath, bool overwrite)
        {
            File.Move(sourcePath, targetPath, overwrite);
        }
    }
}
