// Stand-in for the AvalonEdit package (not served): reads an XSHD (2008 format) syntax definition;
// the stand-in editor does not colour text, so only the name is kept.
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        private static readonly XNamespace Ns = "http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008";

        /// <summary>
        /// Throws XmlException for XML that is not well formed or whose root is not a named
        /// SyntaxDefinition.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var root = XDocument.Load(reader).Root!;
            var name = (string?) root.Attribute("name");
            if (root.Name != Ns + "SyntaxDefinition" || string.IsNullOrEmpty(name))
                throw new XmlException("Expected a named SyntaxDefinition in " + Ns);

            return new Definition(name);
        }

        private sealed record Definition(string Name) : IHighlightingDefinition;
    }
}
