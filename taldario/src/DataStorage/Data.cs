using System;
using System.Collections.Generic;
using System.Text;

namespace taldario.DataStorage
{
    /// <summary>
    /// Settings as key/value pairs. Keys are paths such as "HotFolderConfigs\\0\\Filter\\1\\Filter";
    /// an IStorage reads them from and writes them to a file.
    /// </summary>
    public class Data
    {
        internal readonly SortedDictionary<string, string> Values = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public static Data CreateDataStorage()
        {
            return new Data();
        }

        public void Clear()
        {
            Values.Clear();
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException, so readers fall back to their defaults.
        /// </summary>
        public string GetValue(string key)
        {
            return Values[key];
        }

        public void SetValue(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Makes a value safe for a line-based file: backslashes, line breaks and tabs become
        /// escape sequences, and UnescapeString reverses it.
        /// </summary>
        public static string EscapeString(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        public static string UnescapeString(string value)
        {
            var result = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != '\\' || i + 1 == value.Length)
                {
                    result.Append(value[i]);
                    continue;
                }
                char next = value[++i];
                result.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next == 't' ? '\t' : next);
            }
            return result.ToString();
        }
    }
}
