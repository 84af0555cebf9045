/*
 * Persisted form of a for-loop node: two optional int literal models for the first and last index,
 * both null until set, and a factory that builds the matching ForLoopNode view model.
 */
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels.Previews;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using System.Reactive.Linq;
using System.Xml.Serialization;

namespace Intromat.Nodes.Code
{
    [XmlRoot("ForLoop", Namespace = NodeModelBase.XmlNamespace)]
    public sealed class ForLoopModel : NodeModelBase
    {
        public IntLiteralModel? FirstIndex { get; set; } = null;
        public IntLiteralModel? LastIndex { get; set; } = null;

        public override CodeGenNodeViewModel CreateViewModel() => new ForLoopNode();
    }
}
