/*
 * Saved entrance or exit node of a group's subnet, told apart by IsEntrance; it creates a
 * GroupSubnetIONodeViewModel.
 */
using System.Xml.Serialization;
using Intromat.ViewModels;
using Intromat.ViewModels.Nodes;

namespace Intromat.PersistentModel.Nodes;

[XmlRoot("GroupSubnetIO", Namespace = NodeModelBase.XmlNamespace)]
public class GroupSubnetIOModel : NodeModelBase
{
	[XmlAttribute] public bool IsEntrance { get; set; }
    
	public override CodeGenNodeViewModel CreateViewModel()
	{
		return new GroupSubnetIONodeViewModel();
	}
}
