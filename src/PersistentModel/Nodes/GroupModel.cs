using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Intromat.ViewModels;
using Intromat.ViewModels.Nodes;

namespace Intromat.PersistentModel.Nodes;

/// <summary>
/// The root element name is the key NodeCollectionModel uses to pick this type when reading.
/// </summary>
[XmlRoot("Group", Namespace = NodeModelBase.XmlNamespace)]
public class GroupModel : NodeModelBase
{
	public List<GroupEndpointModel> Inputs { get; set; } = new();
	public List<GroupEndpointModel> Outputs { get; set; } = new();
    
	/// <summary>
	/// Null means no inner network; loading gives the group an empty subnet.
	/// </summary>
	public NetworkModel? Network { get; set; } = null;
    
	public Guid Entrance { get; set; }
	public Guid Exit { get; set; }
    
	public override CodeGenNodeViewModel CreateViewModel()
	{
		return new GroupNodeViewModel();
	}

}
