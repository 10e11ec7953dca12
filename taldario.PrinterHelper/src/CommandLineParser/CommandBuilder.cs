/*
 * Collects a command's description, named parameter specifications and an optional validator
 * through chained calls, then turns a name-to-value dictionary into a populated command of type T.
 * Each WithParameter call builds its specification at once, so configuration errors surface while
 * the command is being defined. Parse converts and assigns each supplied value, fills absent
 * optional ones from defaults, rejects unknown or missing names, then runs the validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandLineParser
{
    /// <summary>
    /// Base builder
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class CommandBuilder<T> :
        ICommandBuilder<T>
        where T : ICommand, new()
    {
        /// <summary>
        /// Build hands out this same instance, so calls made on the builder after Build still
        /// change the returned specification.
        /// </summary>
        private readonly CommandSpecification _specification = new CommandSpecification();

        public ICommandBuilder<T> WithDescription(string description)
        {
            _specification.Description = description;
            return this;
        }

        public ICommandBuilder<T> WithParameter<TParameter>(string name,
            Func<IParameterBuilder<T, TParameter>, IParameterSpecification<T>> parameterBuilder)
        {
            var builder = new ParameterBuilder<T, TParameter>();
            // Here the callback finishes the parameter and returns a specification; in the other
            // overload it returns the builder and Build is called here.
            _specification.AddParameter(name, parameterBuilder(builder));
            return this;
        }

        public ICommandBuilder<T> WithParameter<TParameter>(string name,
            Func<IParameterBuilder<T, TParameter>, IParameterBuilder<T, TParameter>> parameterBuilder)
        {
            var builder = new ParameterBuilder<T, TParameter>();
            _specification.AddParameter(name, parameterBuilder(builder).Build());
            return this;
        }

        public ICommandBuilder<T> WithValidator(Action<T> validate)
        {
            // Only one validator is kept; a later call replaces the earlier one.
            _specification.Validate = validate;
            return this;
        }

        public ICommandSpecification Build()
        {
            return _specification;
        }

        private class CommandSpecification :
            ICommandSpecification
        {
            /// <summary>
            /// Case-insensitive, so adding "Name" after "name" counts as a duplicate in
            /// AddParameter.
            /// </summary>
            private readonly Dictionary<string, IParameterSpecification<T>> _parameterSpecifications =
                new Dictionary<string, IParameterSpecification<T>>(StringComparer.OrdinalIgnoreCase);

            public string Description { get; set; }

            public string GetHelpText(int width)
            {
                // The help text is the description, a blank line, then a table of each parameter
                // name beside its description, wrapped to the given width.
                return Description + "\n\n" +
                       Formatter.KeyValueTable(
                           _parameterSpecifications.ToDictionary(kv => kv.Key, kv => kv.Value.Description), width);
            }

            public Action<T> Validate { get; set; }

            public void AddParameter(string name, IParameterSpecification<T> specification)
            {
                if (_parameterSpecifications.ContainsKey(name))
                {
                    throw new ParserConfigurationException(string.Format(Messages.ParameterAlreadyDefined, name));
                }

                _parameterSpecifications.Add(name, specification);
            }

            public ICommand Parse(Dictionary<string, string> parameters)
            {
                var command = new T();

                // Starts with every supplied name; names matched by a specification are removed,
                // and whatever remains is reported as unknown.
                var unusedParameters = new HashSet<string>(parameters.Keys);
                var missingParameters = new List<string>();

                foreach (var keyValue in _parameterSpecifications)
                {
                    try
                    {
                        // The same under every culture, as the input keys are lowered.
                        var name = keyValue.Key.ToLowerInvariant();
                        string value;
                        if (parameters.TryGetValue(name, out value))
                        {
                            keyValue.Value.SetValueOn(command, value);
                            unusedParameters.Remove(name);
                        }
                        else if (keyValue.Value.IsOptional)
                        {
                            // Passing null makes the specification assign its default instead of
                            // running the converter.
                            keyValue.Value.SetValueOn(command, null);
                        }
                        else
                        {
                            missingParameters.Add(keyValue.Key);
                        }
                    }
                    catch (ParseException e)
                    {
                        // Rethrown with the parameter name so a conversion error says which
                        // parameter caused it; the first invalid value stops the loop.
                        throw new ParseException(string.Format(Messages.ParameterInvalid, keyValue.Key, e.Message));
                    }
                }

                // Unknown names are checked before missing ones, so input with both errors reports
                // only the unknown names.
                if (unusedParameters.Count > 0)
                {
                    throw new ParseException(string.Format(Messages.ParametersNotKnown, Formatter.CommaSeparatedList(unusedParameters)));
                }

                if (missingParameters.Count > 0)
                {
                    throw new ParseException(string.Format(Messages.ParametersMissing, Formatter.CommaSeparatedList(missingParameters)));
                }

                // Runs only after every value is set and no name was unknown or missing.
                Validate?.Invoke(command);

                return command;
            }
        }
    }
}
