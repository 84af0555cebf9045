using System;
using System.Diagnostics;
using System.Text;
using Intromat.Model.Compiler;
using Intromat.Model.Compiler.Error;

namespace Intromat.Nodes.Code
{
    /// <inheritdoc />
    /// <summary>
    ///     Refers to a local variable.
    /// </summary>
    public class VariableReference<T> : ITypedExpression<T>
    {
        public Intromat.Model.ITypedVariableDefinition<T>? LocalVariable { get; set; }

        public string? PreviewValue => LocalVariable?.VariableName;

        /// <summary>
        /// Emits only the variable's name. The defining node must compile first, because that
        /// assigns the name and registers it in the current scope.
        /// </summary>
        public void Compile(CompilerContext context, StringBuilder sb)
        {
            var localVariable = LocalVariable;
            Debug.Assert(localVariable != null, nameof(localVariable) + " != null");
            // ReSharper disable PossibleNullReferenceException

            // Referencing a definition outside its scope aborts the compile with its name; one
            // that never compiled has no name and is in no scope.
            if (!context.IsInScope(localVariable)) throw new VariableOutOfScopeException(localVariable.VariableName);

            sb.Append(localVariable.VariableName);
        }

        /// <summary>
        /// A reference has no value of its own at design time. It can only be compiled.
        /// </summary>
        public T Evaluate()
        {
            throw new NotSupportedException();
        }
    }
}
