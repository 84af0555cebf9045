using System.Text;

namespace Intromat.Model.Compiler
{
    /// <summary>
    /// A statement of the execution flow.
    /// </summary>
    public interface IStatement
    {
        void Compile(CompilerContext context, StringBuilder sb);
        void CompileHeader(CompilerContext context, StringBuilder sb);
    }
}
