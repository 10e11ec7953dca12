/*
 * Works from the last '/' or '\\' in a path, whichever comes later, so both separators count on
 * any system.
 */
using System.IO;

namespace SystemInterface.IO
{
    /// <summary>
    /// Path functions that take file names as they are, without checking their characters.
    /// </summary>
    public static class PathSafe
    {
        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileName(path);
            int dot = name.LastIndexOf('.');
            // A leading dot is not an extension: ".config" stays whole, while "a.b.pdf" gives
            // "a.b".
            return dot <= 0 ? name : name.Substring(0, dot);
        }

        public static string GetDirectoryName(string path)
        {
            int separator = path.LastIndexOfAny(new[] { '/', '\\' });
            // With no separator the result is "", so "file.pdf" has an empty directory.
            return separator < 0 ? "" : path.Substring(0, separator);
        }

        public static string Combine(string directory, string fileName)
        {
            if (directory.Length == 0)
                return fileName;
            // Trailing separators are dropped first, so "out/" and "a.pdf" give "out\a.pdf" on
            // Windows.
            return directory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar + fileName;
        }

        private static string GetFileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }
    }
}
