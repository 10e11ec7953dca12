/*
 * Default string converters for DateTime, int, string and bool, kept in a generic static holder so
 * each type has its own slot. The static constructor fills the slots before GetDefaultParser first
 * reads them.
 */
using System;

namespace CommandLineParser
{
    internal static class ValueParsers
    {
        static ValueParsers()
        {
            ValueParserStore<DateTime>.Parser = DateParser;
            ValueParserStore<int>.Parser = IntParser;
            ValueParserStore<string>.Parser = StringParser;
            ValueParserStore<bool>.Parser = BooleanParser;
        }

        public static Func<string, T> GetDefaultParser<T>()
        {
            // Reads the slot for T directly, so an unregistered type returns null rather than
            // throwing.
            return ValueParserStore<T>.Parser;
        }


        public static string StringParser(string s)
        {
            return s;
        }

        public static int IntParser(string s)
        {
            // Parsing follows the current culture; a failure becomes a ParseException that names
            // the rejected text.
            if (int.TryParse(s, out var result))
            {
                return result;
            }

            throw new ParseException(string.Format(Messages.ParserIntegerInvalid, s));
        }

        public static bool BooleanParser(string s)
        {
            // everything that is not explicitly "false" counts as true 
            return !"false".Equals(s, StringComparison.InvariantCultureIgnoreCase);
        }

        public static DateTime DateParser(string s)
        {
            if (DateTime.TryParse(s, out var result))
            {
                return result;
            }

            throw new ParseException(string.Format(Messages.ParserDateInvalid, s));
        }

        private static class ValueParserStore<T>
        {
            public static Func<string, T> Parser;
        }
    }
}
