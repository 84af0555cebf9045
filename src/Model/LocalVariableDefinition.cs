/*
 * Emits a Lua local declaration for a value given as ready-made source text. It takes an unused
 * name from the compiler context and registers itself in the current scope.
 */
using System.Diagnostics;
using System.Text;
using Intromat.Model.Compiler;

namespace Intromat.Model
{
    /// <inheritdoc />
    /// <summary>
    ///     Creates a local (lua) variable definition.
    /// </summary>
    public class LocalVariableDefinition<T> : ITypedVariableDefinition<T>
    {
        public string? Value { get; set; }

        public string? VariableName { get; private set; }

        public void Compile(CompilerContext context, StringBuilder sb)
        {
            VariableName = context.FindFreeVariableName();
            context.AddVariableToCurrentScope(this);

            Debug.Assert(Value != null, nameof(Value) + " != null");
            // For example, a free name x with Value 5 gives the line local x = 5.
            sb.Append("local " + VariableName + " = " + Value + "\n");
        }

        public void CompileHeader(CompilerContext context, StringBuilder sb)
        {
            // Do Nothing
        }
    }
}
