/*
 * XML form of a string literal node, stored under the root element StringLiteral; CreateViewModel
 * turns it back into a StringLiteralNode.
 */
using System.Xml.Serialization;
using Intromat.ViewModels;

namespace Intromat.Nodes.Code
{
    /// <inheritdoc />
    [XmlRoot("StringLiteral", Namespace = "http://intromat.example/intromat")]
    public sealed class StringLiteralModel : LiteralModelBase<string>
    {
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new StringLiteralNode();
        }
    }
}
