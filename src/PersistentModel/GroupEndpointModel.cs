/*
 * One group port stored as XML attributes; EndpointType holds a type name that loading resolves
 * with Type.GetType, and attributes at their default value are not written.
 */
using Intromat.ViewModels;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

public class GroupEndpointModel
{
	[XmlAttribute] public EPortType PortType { get; set; }
	[XmlAttribute, DefaultValue(null)] public string Name { get; set; } = null!;
	[XmlAttribute, DefaultValue(false)] public bool List { get; set; }
	[XmlAttribute, DefaultValue(0)] public int SortIndex { get; set; }

	[XmlAttribute] public string EndpointType { get; set; } = null!;
}
