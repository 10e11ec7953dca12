/*
 * Reads and writes the key/value pairs of Data as an ini file. Reading joins each line's section
 * and name back into a key; writing splits each key at its last backslash and groups the names
 * under sections. Data must be assigned before either call.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace taldario.DataStorage.Storage
{
    /// <summary>
    /// An ini file: the part of a key before its last backslash is the section, the rest the name,
    /// so "GeneralSettings\\Language" is written as Language=... under [GeneralSettings].
    /// </summary>
    public class IniStorage : IStorage
    {
        public Data Data { get; set; }

        public void ReadData(string path)
        {
            string section = "";
            foreach (string rawLine in File.ReadAllLines(path, Encoding.UTF8))
            {
                // Lines are trimmed, then blank lines and lines starting with ';' are skipped.
                // Name and value keep any spaces around '=', so "Language = de" gives key
                // "Language " and value " de".
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                    continue;
                }
                int equals = line.IndexOf('=');
                // A line with no '=' is ignored; a value may itself contain '=' because only the
                // first one splits.
                if (equals < 0)
                    continue;
                string name = line.Substring(0, equals);
                // Keys before the first section header get no section prefix.
                Data.SetValue(section.Length == 0 ? name : section + "\\" + name, line.Substring(equals + 1));
            }
        }

        public void WriteData(string path)
        {
            // Sections are sorted, and the empty section of keys without a backslash comes first
            // with no header, so reading the file back puts those keys before any section as
            // ReadData expects.
            var sections = new SortedDictionary<string, List<string>>();
            foreach (var pair in Data.Values)
            {
                int split = pair.Key.LastIndexOf('\\');
                string section = split < 0 ? "" : pair.Key.Substring(0, split);
                if (!sections.ContainsKey(section))
                    sections[section] = new List<string>();
                // For example, "HotFolderConfigs\0\Filter\1\Filter" gives section
                // HotFolderConfigs\0\Filter\1 and the line Filter=value.
                sections[section].Add(pair.Key.Substring(split + 1) + "=" + pair.Value);
            }
            var text = new StringBuilder();
            foreach (var section in sections)
            {
                if (section.Key.Length > 0)
                    text.Append('[').Append(section.Key).Append("]\n");
                foreach (string line in section.Value)
                    text.Append(line).Append('\n');
                text.Append('\n');
            }
            // UTF-8 without a byte order mark, lines ending in \n, and a blank line after each
            // section.
            File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
        }
    }
}
