/*
 * A compiled statement that can chain to a following statement. It appends that statement's code
 * plus a newline, and passes header compilation along the same chain.
 */
using Intromat.Model.Compiler;
using System.Linq;
using System.Text;

namespace Intromat.Nodes
{
    public abstract class ExecutionValueBase : IStatement
    {
        public IStatement? FlowOut { get; set; }

        public virtual void Compile(CompilerContext context, StringBuilder sb)
        {
            if(FlowOut != null)
            {
                FlowOut.Compile(context, sb);
                sb.Append("\n");
            }
        }

        public virtual void CompileHeader(CompilerContext context, StringBuilder sb)
        {
            FlowOut?.CompileHeader(context, sb);
        }
    }
}
