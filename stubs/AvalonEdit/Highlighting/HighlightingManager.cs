// Stand-in for the AvalonEdit package (not served): the registry of syntax definitions.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Definitions registered by name; the stand-in keeps them by name only, not by extension.
    /// </summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new();

        public static HighlightingManager Instance { get; } = new();

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            _definitions[name] = highlighting;
        }
    }
}
