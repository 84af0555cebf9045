using System.Xml.Serialization;
using Intromat.PersistentModel;
using Intromat.ViewModels;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// Saved integer literal of an editor. No node of its own, like SamplerLiteralModel.
    /// </summary>
    [XmlRoot("IntLiteral", Namespace = NodeModelBase.XmlNamespace)]
    public sealed class IntLiteralModel : LiteralModelBase<int>
    {
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return null!;
        }
    }
}
