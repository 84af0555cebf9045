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
            // Value is placed between double quotes with backslashes, quotes and line breaks
            // escaped, so the Lua string reads back as the same text. A null Value yields "".
            sb.Append("\"" + Value?.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"");
        }

        public override string Evaluate()
        {
            // Null is treated as an empty string.
            return Value ?? string.Empty;
        }
    }
}
