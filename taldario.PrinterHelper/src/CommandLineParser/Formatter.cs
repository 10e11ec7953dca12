/*
 * Text helpers for help output: joining names with commas and laying out a two-column table with a
 * word-wrapped value column. KeyValueTable pads every key to the longest key plus a gap and uses
 * StringToBlock to split each value into lines that fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandLineParser
{
    internal static class Formatter
    {
        public static string CommaSeparatedList(IEnumerable<string> stringList)
        {
            // Example: ["a", "b"] gives "a, b"; an empty sequence gives an empty string.
            return stringList.Aggregate(
               "",
               (current, p) => current.Equals("") ? current + p : current + ", " + p
            );
        }

        public static string KeyValueTable(Dictionary<string, string> keyValueDict, int totalWidth,
            int gapWidth = 5)
        {
            // The extra 0 keeps Max from throwing when the dictionary is empty.
            var keyColumnWidth = keyValueDict
                .Select(kv => kv.Key.Length)
                .Concat(new[] {0})
                .Max();

            // Example: totalWidth 80, longest key 10, gap 5 gives a value column of 65. When keys
            // are long it is kept at 2, the least that holds a cut word's letter and hyphen.
            var valueColumnWidth = Math.Max(totalWidth - keyColumnWidth - gapWidth, 2);

            return keyValueDict.Aggregate(
                "",
                (current, p) =>
                    current +
                    MakeKey(p.Key)
                    + string.Join("\n" + MakeKey(""), StringToBlock(p.Value, valueColumnWidth))
                    + "\n");

            string MakeKey(string x)
            {
                return x.PadRight(keyColumnWidth + gapWidth);
            }
        }

        private static IEnumerable<string> StringToBlock(string value, int valueColumnWidth)
        {
            if (value == null)
            {
                return new List<string>();
            }

            var lines = new List<string>();
            var currentLine = "";
            foreach (var part in value.Split(' '))
            {
                var word = part;
                // Example with width 5: "abcdefgh" does not fit an empty line, so "abcd-" is
                // emitted and "efgh" is tried again; a word that overflows a non-empty line just
                // starts a new one.
                while (currentLine.Length + word.Length + 1 > valueColumnWidth)
                {
                    if (currentLine.Equals(""))
                    {
                        currentLine = currentLine + word.Substring(0, valueColumnWidth - 1) + "-";
                        word = word.Substring(valueColumnWidth - 1);
                    }

                    lines.Add(currentLine);
                    currentLine = "";
                }

                currentLine = currentLine + word + " ";
            }

            lines.Add(currentLine);
            return lines;
        }
    }
}
