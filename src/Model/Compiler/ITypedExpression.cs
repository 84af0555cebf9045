using System.Text;

namespace Intromat.Model.Compiler
{
    /// <summary>
    /// An expression of type T: compiles to code text and evaluates to its design-time value.
    /// </summary>
    public interface ITypedExpression<T>
    {
        string? PreviewValue { get; }
        void Compile(CompilerContext context, StringBuilder sb);
        T Evaluate();
    }
}
