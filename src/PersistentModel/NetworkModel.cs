/*
 * Root element of a saved graph: its nodes, connections, per-node layout metadata and nested
 * networks, each initialized to an empty collection.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

[XmlRoot("Network", Namespace = NodeModelBase.XmlNamespace)]
public class NetworkModel
{
	[XmlElement] public NodeCollectionModel Nodes { get; set; } = new();

	[XmlArray] public List<ConnectionModel> Connections { get; set; } = new();
	[XmlArray] public List<NodeMetaData> MetaData { get; set; } = new();

	[XmlArray] public List<NetworkModel> SubNetworks { get; set; } = new();
}
