// Stand-in for the AvalonEdit package (not served): the registry of syntax definitions.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Definitions registered by name; the stand-in looks them up by name only, not by extension.
    /// </summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new();

        public static HighlightingManager Instance { get; } = new();

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            _definitions[name] = highlighting;
        }

        public IHighlightingDefinition? GetDefinition(string name)
        {
            return _definitions.GetValueOrDefault(name);
        }
    }
}
