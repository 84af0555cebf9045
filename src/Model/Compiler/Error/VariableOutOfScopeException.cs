namespace Intromat.Model.Compiler.Error
{
    /// <inheritdoc />
    /// <summary>
    ///     Thrown when a variable is referenced outside its scope.
    /// </summary>
    public class VariableOutOfScopeException : CompilerException
    {
        /// <summary>
        /// The name is kept apart from the message, so callers can use it without parsing text.
        /// </summary>
        public VariableOutOfScopeException(string variableName)
            : base($"The variable '{variableName}' was referenced outside its scope.")
        {
            VariableName = variableName;
        }

        public string VariableName { get; }
    }
}
