/*
 * Parses command lines for registered commands. AddCommand builds a specification for each command
 * name; Parse looks up the first argument, collects the remaining /name=value arguments into a
 * dictionary and lets that specification fill the command object. Every parse failure, including
 * argument and format errors from value parsing, surfaces as a ParseException that carries help
 * text: general help for an unknown command and command-specific help otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandLineParser
{
    /// <summary>
    /// Marks a class that a command's parameters are written to.
    /// </summary>
    public interface ICommand
    {
    }

    public class ParserConfigurationException : Exception
    {
        public ParserConfigurationException(string message) : base(message)
        {
        }

        public ParserConfigurationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Parses "Command /name=value /flag ..." into the command's object. Command and parameter
    /// names ignore case; a parameter given without a value gets "" (true for a bool).
    /// </summary>
    public class CommandLineParser
    {
        private readonly Dictionary<string, ICommandSpecification> _commands =
            new Dictionary<string, ICommandSpecification>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The width passed to the help formatters for wrapping.
        /// </summary>
        public int LineWidth { get; set; } = 80;

        public void AddCommand<T>(string name, Func<ICommandBuilder<T>, ICommandBuilder<T>> commandBuilder)
            where T : ICommand, new()
        {
            // Registering a name a second time, in any case, throws instead of replacing the
            // first.
            if (_commands.ContainsKey(name))
            {
                throw new ParserConfigurationException(string.Format(Messages.CommandAlreadyDefined, name));
            }

            _commands.Add(name, commandBuilder(new CommandBuilder<T>()).Build());
        }

        public ICommand Parse(string[] args)
        {
            // Empty args give a null command name in the message, together with the list of all
            // commands.
            if (args.Length == 0 || !_commands.TryGetValue(args[0], out var specification))
            {
                throw new ParseException(string.Format(Messages.CommandNotKnown, args.FirstOrDefault()), GetHelpText());
            }

            var parameters = new Dictionary<string, string>();
            foreach (var arg in args.Skip(1))
            {
                // Arguments that do not start with / or -, or that are only one character long,
                // are rejected.
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                {
                    throw new ParseException(string.Format(Messages.ParametersNotKnown, arg), GetHelpText(args[0]));
                }

                var equals = arg.IndexOf('=');
                // The name runs to the first '=', so "/Out=a=b" gives the name out with the value
                // a=b. Names are lowercased, and a repeated name keeps its last value.
                var name = (equals < 0 ? arg.Substring(1) : arg.Substring(1, equals - 1)).ToLowerInvariant();
                parameters[name] = equals < 0 ? "" : arg.Substring(equals + 1);
            }

            try
            {
                return specification.Parse(parameters);
            }
            catch (Exception e) when (e is ParseException || e is ArgumentException || e is NotSupportedException)
            {
                // A value parser may reject a value with the framework's own exception (a path).
                throw new ParseException(e.Message, GetHelpText(args[0]));
            }
        }

        /// <summary>
        /// The commands with their descriptions.
        /// </summary>
        public string GetHelpText()
        {
            return Formatter.KeyValueTable(_commands.ToDictionary(c => c.Key, c => c.Value.Description), LineWidth);
        }

        public string GetHelpText(string command)
        {
            // The lookup ignores case, but the help text starts with the name as given.
            if (!_commands.TryGetValue(command, out var specification))
            {
                throw new ParseException(string.Format(Messages.CommandNotKnown, command), GetHelpText());
            }

            return command + ": " + specification.GetHelpText(LineWidth);
        }
    }
}
