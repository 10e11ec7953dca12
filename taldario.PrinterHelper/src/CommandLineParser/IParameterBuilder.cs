/*
 * Fluent contract for one parameter of a command: each call returns the builder for chaining, and
 * Build yields a specification that can write a string value onto a command object.
 */
using System;
using System.Linq.Expressions;

namespace CommandLineParser
{
    public interface IParameterBuilder<TCommand, TParameter>
    {
        IParameterBuilder<TCommand, TParameter> WithDescription(string description);

        /// <summary>
        /// Takes an expression tree that selects the command member receiving the value.
        /// </summary>
        IParameterBuilder<TCommand, TParameter> WriteTo(Expression<Func<TCommand, TParameter>> propertyExpression);

        IParameterBuilder<TCommand, TParameter> WithValueParser(Func<string, TParameter> parser);

        IParameterBuilder<TCommand, TParameter> IsOptionalWithDefault(TParameter @default);

        IParameterBuilder<TCommand, TParameter> IsOptional();

        IParameterBuilder<TCommand, TParameter> IsRequired();

        IParameterSpecification<TCommand> Build();
    }

    /// <summary>
    /// The in modifier makes this contravariant, so a specification for a base command type can
    /// stand in where a derived command type is expected.
    /// </summary>
    public interface IParameterSpecification<in T>
    {
        string Description
        {
            get;
        }

        bool IsOptional
        {
            get;
        }

        void SetValueOn(T options, string value);
    }
}
