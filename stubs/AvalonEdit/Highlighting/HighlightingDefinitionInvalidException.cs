// Stand-in for the AvalonEdit package (not served): the error a malformed syntax definition gives.
using System;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingDefinitionInvalidException : Exception
    {
        public HighlightingDefinitionInvalidException(string message, Exception? inner = null) : base(message, inner)
        {
        }
    }
}
