using System.Diagnostics;
using System.Text;
using Intromat.Model.Compiler;

namespace Intromat.Model
{
    /// <inheritdoc />
    /// <summary>
    ///     Assigns an already existing value to a local variable in a way that can be used inline
    ///     This assigns a free variable name to use for the value.
    /// </summary>
    public class InlineVariableDefinition<T> : ITypedVariableDefinition<T>
    {
        public ITypedExpression<T>? Value { get; set; }
        public string? VariableName { get; private set; }

        /// <summary>
        /// A new free name is picked on every compile, so compiling twice yields two different
        /// names.
        /// </summary>
        public void Compile(CompilerContext context, StringBuilder sb)
        {
            VariableName = context.FindFreeVariableName();
            context.AddVariableToCurrentScope(this);

            // Emits "name = value" with no "local" and no line break, so it can sit inside a
            // larger expression.
            sb.Append(VariableName + " = ");
            Debug.Assert(Value != null, nameof(Value) + " != null");
            Value.Compile(context, sb);
        }

        public void CompileHeader(CompilerContext context, StringBuilder sb)
        {
            // Do nothing
        }
    }
}
