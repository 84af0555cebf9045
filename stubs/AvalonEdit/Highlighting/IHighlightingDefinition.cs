// Stand-in for the AvalonEdit package (not served): a loaded syntax definition.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>
    /// What the loader is given to resolve definitions that import another.
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
    }
}
