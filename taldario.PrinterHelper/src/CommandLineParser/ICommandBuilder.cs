/*
 * Fluent contract for defining commands: each With method returns a builder for chaining, Build
 * yields an ICommandSpecification, and that specification parses a name-to-value string dictionary
 * into an ICommand and renders help text.
 */
using System;
using System.Collections.Generic;

namespace CommandLineParser
{
    public interface ICommandBuilder<T>
        where T : ICommand
    {
        ICommandBuilder<T> WithDescription(string description);

        /// <summary>
        /// Callback here returns a built specification, while the overload below returns the
        /// builder itself.
        /// </summary>
        ICommandBuilder<T> WithParameter<TParameter>(string name,
            Func<IParameterBuilder<T, TParameter>, IParameterSpecification<T>> parameterBuilder);

        ICommandBuilder<T> WithParameter<TParameter>
        (
            string name,
            Func<IParameterBuilder<T, TParameter>, IParameterBuilder<T, TParameter>> parameterBuilder
        );

        ICommandBuilder<T> WithValidator(Action<T> validate);

        ICommandSpecification Build();
    }

    public interface ICommandSpecification
    {
        string Description
        {
            get;
        }

        string GetHelpText(int width);

        ICommand Parse(Dictionary<string, string> parameters);
    }
}
