using System.Xml.Serialization;
using Intromat.PersistentModel;
using Intromat.ViewModels;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// Saved String (file) node; Value is the path as typed in its editor.
    /// </summary>
    [XmlRoot("StringFile", Namespace = NodeModelBase.XmlNamespace)]
    public sealed class StringFileModel : LiteralModelBase<string>
    {
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new StringFileNode();
        }
    }
}
