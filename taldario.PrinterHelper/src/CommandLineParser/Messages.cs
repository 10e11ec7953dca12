/*
 * Holds the library's user-facing message texts as constants, where placeholders such as {0} are
 * composite-format slots to be filled with values like a command or parameter name.
 */
namespace CommandLineParser
{
    // ReSharper disable UnusedMember.Local
    // ReSharper disable InconsistentNaming
    internal static class Messages
    {
        public const string UnsupportedCommand = "The command {0} is not supported!";
        public const string CommandAlreadyDefined = "The Command {0} is already defined!";
        public const string CommandNotKnown = "The command {0} is not known!";

        public const string ParameterAlreadyDefined = "The Parameter {0} is already defined!";
        /// <summary>
        /// {0} takes a single value, so several unknown names must be joined into one string before
        /// formatting.
        /// </summary>
        public const string ParametersNotKnown = "Unknown parameters: {0}";
        public const string ParametersMissing = "Missing parameters: {0}";

        public const string ParameterNoParserFound = "No value parser was specified and no default parser was found!";
        /// <summary>
        /// Unlike the others, this has two slots, {0} and {1}, that receive separate values.
        /// </summary>
        public const string ParameterInvalid = "Invalid Parameter {0}: {1}";
        public const string ParameterNoExpression = "Could not access the field on the command object!";

        public const string ParserDateInvalid = "Not a valid Date: {0}";
        public const string ParserIntegerInvalid = "Not a valid integer: {0}";
    }
    // ReSharper restore InconsistentNaming
    // ReSharper restore UnusedMember.Local
}
