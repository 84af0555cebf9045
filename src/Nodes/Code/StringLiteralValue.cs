using System.Text;
using Intromat.Model.Compiler;

namespace Intromat.Nodes.Code
{
    /// <inheritdoc />
    /// <summary>
    ///     Represents a string literal.
    /// </summary>
    public class StringLiteralValue : LiteralValueBase<string>
    {
        public override string? PreviewValue => Value;

        public override void Compile(CompilerContext context, StringBuilder sb)
        {
            // Value is placed between double quotes as it is. A null Value yields "".
            sb.Append("\"" + Value + "\"");
        }

        public override string Evaluate()
        {
            // Null is treated as an empty string.
            return Value ?? string.Empty;
        }
    }
}
