namespace Intromat.Model.Compiler
{
    /// <summary>
    /// A variable that a compile names and scopes.
    /// </summary>
    public interface IVariableDefinition : IStatement
    {
        string? VariableName { get; }
    }
}
