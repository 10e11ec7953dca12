/*
 * Gathers the settings of one command parameter through chained calls and turns them into a
 * specification that converts a raw string and writes it to the command. WriteTo must be called
 * before Build, since Build compiles its property expression into a setter. The converter comes
 * from WithValueParser or else from the default parsers for the parameter's type.
 */
using System;
using System.Linq.Expressions;

namespace CommandLineParser
{
    internal class ParameterBuilder<TCommand, TParameter>
        : IParameterBuilder<TCommand, TParameter>
        where TCommand : ICommand, new()
    {
        private string _description;
        private Func<string, TParameter> _converter;
        private Expression<Func<TCommand, TParameter>> _expression;
        /// <summary>
        /// Stays default(TParameter) when IsOptional is used without IsOptionalWithDefault.
        /// </summary>
        private TParameter _default;
        private bool _isOptional;

        public IParameterSpecification<TCommand> Build()
        {
            Action<TCommand, TParameter> setter;
            try
            {
                // A missing WriteTo, or an expression that cannot be assigned to, ends up here and
                // is reported as a configuration error.
                setter = CompileSetter();
            }
            catch (Exception e)
            {
                throw new ParserConfigurationException(Messages.ParameterNoExpression, e);
            }

            // Default parsers exist only for DateTime, int, string and bool; any other type needs
            // WithValueParser.
            _converter = _converter ?? ValueParsers.GetDefaultParser<TParameter>();

            if (_converter == null)
            {
                throw new ParserConfigurationException(Messages.ParameterNoParserFound);
            }

            return new ParameterSpecification
            {
                Description = _description,
                IsOptional = _isOptional,
                Setter = setter,
                Converter = _converter,
                Default = _default
            };
        }

        private Action<TCommand, TParameter> CompileSetter()
        {
            // Example: c => c.Name becomes (c, v) => c.Name = v, reusing the expression's own
            // parameter for the command.
            var value = Expression.Parameter(_expression.Body.Type);
            var assign = Expression.Lambda<Action<TCommand, TParameter>>(
                Expression.Assign(_expression.Body, value), _expression.Parameters[0], value);
            return assign.Compile();
        }

        private class ParameterSpecification :
            IParameterSpecification<TCommand>
        {
            public Action<TCommand, TParameter> Setter { get; set; }

            public Func<string, TParameter> Converter { get; set; }

            public string Description { get; set; }

            public bool IsOptional { get; set; }

            public TParameter Default { get; set; }

            public void SetValueOn(TCommand t, string value)
            {
                // A null value means the parameter was absent, so the default is assigned without
                // calling the converter.
                Setter(t, value == null ? Default : Converter(value));
            }
        }

        public IParameterBuilder<TCommand, TParameter> IsOptionalWithDefault(TParameter @default)
        {
            _default = @default;
            return IsOptional();
        }


        public IParameterBuilder<TCommand, TParameter> IsOptional()
        {
            _isOptional = true;
            return this;
        }

        public IParameterBuilder<TCommand, TParameter> IsRequired()
        {
            // Does not clear a default set earlier; Parse only uses the default for optional
            // parameters.
            _isOptional = false;
            return this;
        }

        public IParameterBuilder<TCommand, TParameter> WithValueParser(Func<string, TParameter> parser)
        {
            _converter = parser;
            return this;
        }

        public IParameterBuilder<TCommand, TParameter> WithDescription(string description)
        {
            _description = description;
            return this;
        }

        public IParameterBuilder<TCommand, TParameter> WriteTo(
            Expression<Func<TCommand, TParameter>> propertyExpression)
        {
            _expression = propertyExpression;
            return this;
        }
    }
}
