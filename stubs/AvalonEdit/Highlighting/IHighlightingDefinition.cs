// Stand-in for the AvalonEdit package (not served): a loaded syntax definition.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>
    /// Finds definitions by name, for definitions that import another.
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition? GetDefinition(string name);
    }
}
