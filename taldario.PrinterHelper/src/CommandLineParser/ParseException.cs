/*
 * Parse failure carrying a message and, when built with the second constructor, help text for
 * display.
 */
using System;

namespace CommandLineParser
{
    internal class ParseException : Exception
    {
        public string HelpText { get; set; }

        public ParseException(string message) : base(message)
        {
        }

        public ParseException(string message, string helpText) : base(message)
        {
            HelpText = helpText;
        }
    }
}
