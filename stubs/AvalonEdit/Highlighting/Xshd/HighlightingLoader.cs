// Stand-in for the AvalonEdit package (not served): reads an XSHD (2008 format) syntax definition
// and checks it; the stand-in editor does not colour text, so only the name is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        private static readonly XNamespace Ns = "http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008";

        private static readonly string[] Elements =
            { "SyntaxDefinition", "Color", "RuleSet", "Span", "Begin", "End", "Keywords", "Word", "Rule", "Import", "Property" };

        /// <summary>
        /// Throws XmlException for XML that is not well formed, and
        /// HighlightingDefinitionInvalidException for an unknown element, a span without begin, a
        /// bad regular expression, or a colour or rule set that is neither defined here nor in a
        /// definition the resolver knows ("Definition/Name").
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var root = XDocument.Load(reader).Root!;
            var name = (string?) root.Attribute("name");
            if (root.Name != Ns + "SyntaxDefinition" || string.IsNullOrEmpty(name))
                throw new HighlightingDefinitionInvalidException("Expected a named SyntaxDefinition in " + Ns);

            var elements = root.DescendantsAndSelf().ToList();
            var unknown = elements.FirstOrDefault(e => e.Name.Namespace != Ns || !Elements.Contains(e.Name.LocalName));
            if (unknown != null) throw new HighlightingDefinitionInvalidException("Unknown element " + unknown.Name);

            var colors = Names(elements, "Color");
            var ruleSets = Names(elements, "RuleSet");
            foreach (var element in elements)
            {
                CheckReference(element, "color", colors, resolver);
                CheckReference(element, "ruleSet", ruleSets, resolver);
                switch (element.Name.LocalName)
                {
                    case "Span":
                        var begin = (string?) element.Attribute("begin") ?? (string?) element.Element(Ns + "Begin");
                        if (begin == null) throw new HighlightingDefinitionInvalidException("A Span needs a begin");
                        CheckRegex(begin);
                        CheckRegex((string?) element.Attribute("end") ?? (string?) element.Element(Ns + "End"));
                        break;
                    case "Rule":
                        CheckRegex(element.Value);
                        break;
                }
            }

            return new Definition(name);
        }

        private static string[] Names(IEnumerable<XElement> elements, string kind)
        {
            return elements.Where(e => e.Name.LocalName == kind)
                .Select(e => (string?) e.Attribute("name"))
                .OfType<string>()
                .ToArray();
        }

        private static void CheckReference(XElement element, string attribute, string[] names,
            IHighlightingDefinitionReferenceResolver resolver)
        {
            var reference = (string?) element.Attribute(attribute);
            if (reference == null || names.Contains(reference)) return;
            var slash = reference.IndexOf('/');
            if (slash > 0 && resolver.GetDefinition(reference.Substring(0, slash)) != null) return;
            throw new HighlightingDefinitionInvalidException($"Unknown {attribute} '{reference}'");
        }

        private static void CheckRegex(string? pattern)
        {
            if (pattern == null) return;
            try
            {
                _ = new Regex(pattern);
            }
            catch (ArgumentException e)
            {
                throw new HighlightingDefinitionInvalidException("Bad regular expression " + pattern, e);
            }
        }

        private sealed record Definition(string Name) : IHighlightingDefinition;
    }
}
