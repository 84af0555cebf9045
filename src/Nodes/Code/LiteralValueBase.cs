using System;
using System.Globalization;
using System.Text;
using Intromat.Model.Compiler;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// A literal of type T that holds a custom, a parent and an input value; RelativeSource picks
    /// the one it evaluates to.
    /// </summary>
    public abstract class LiteralValueBase<T> : ITypedExpression<T>
    {
        public T Value { get; set; }
        public T ParentValue { get; set; }
        public T InputValue { get; set; }
        public ERelativeSource RelativeSource { get; set; }

        public virtual string? PreviewValue => Value?.ToString();

        /// <summary>
        /// Writes the evaluated value as a Lua literal, in the invariant culture and with booleans
        /// as true/false.
        /// </summary>
        public virtual void Compile(CompilerContext context, StringBuilder sb)
        {
            var value = Evaluate();
            sb.Append(value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public virtual T Evaluate()
        {
            return RelativeSource switch
            {
                ERelativeSource.Parent => ParentValue,
                ERelativeSource.Input => InputValue,
                _ => Value
            };
        }
    }
}
