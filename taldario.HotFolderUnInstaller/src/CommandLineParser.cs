using System;
using System.Collections.Generic;

namespace taldario.PDFCreator.Utilities
{
    /// <summary>
    /// Arguments of the form /name or /name=value (also -name); the names ignore case.
    /// </summary>
    public class CommandLineParser
    {
        private readonly Dictionary<string, string> arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CommandLineParser(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                    continue;
                int equals = arg.IndexOf('=');
                if (equals < 0)
                    arguments[arg.Substring(1)] = "";
                else
                    arguments[arg.Substring(1, equals - 1)] = arg.Substring(equals + 1);
            }
        }

        public bool HasArgument(string name)
        {
            return arguments.ContainsKey(name);
        }

        /// <summary>
        /// The value given with the name, "" for a bare switch, or null when the name is absent.
        /// </summary>
        public string GetArgument(string name)
        {
            return arguments.TryGetValue(name, out string value) ? value : null;
        }
    }
}
