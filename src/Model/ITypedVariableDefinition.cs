using Intromat.Model.Compiler;

namespace Intromat.Model
{
    /// <summary>
    /// A variable definition holding a value of type T.
    /// </summary>
    public interface ITypedVariableDefinition<T> : IVariableDefinition
    {
    }
}
