/*
 * Saved form of the Main node. The view model it rebuilds is marked so the user cannot delete it.
 */
using Intromat.PersistentModel;
using Intromat.ViewModels;
using System.Xml.Serialization;

namespace Intromat.Nodes
{
    [XmlRoot("MainEntryPoint", Namespace = "http://torraro.org/intromat")]
    public sealed class MainEntryPointModel : NodeModelBase
    {
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new MainEntryPointNode() { CanBeRemovedByUser = false };
        }
    }
}
