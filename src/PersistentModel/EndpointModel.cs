/*
 * Pairs a node Guid with a name, each stored as an XML attribute.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

public class EndpointModel
{
	[XmlAttribute] public Guid Node { get; set; }
	[XmlAttribute, DefaultValue(null)] public string Name { get; set; } = null!;
}
