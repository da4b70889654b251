/*
 * Checks that a path is set and names an existing file.
 */
using System.IO;

namespace NortaRix
{
    public static class FileUtil
    {
        public static bool IsFileExist(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }
    }
}
