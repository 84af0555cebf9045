/*
 * Reads and writes a list of differently typed nodes, choosing each node's class from its XML
 * element name. A static table maps the XmlRoot element name of each concrete NodeModelBase
 * subclass in the assembly to its type. ReadXml looks each child up in that table, and WriteXml
 * serializes each item by its runtime type.
 */
using Intromat.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

public class NodeCollectionModel : IXmlSerializable
{
	public List<NodeModelBase> Items { get; set; } = new();

	/// <summary>
	/// Every concrete subclass must carry XmlRootAttribute, and two subclasses sharing an element
	/// name make the type initializer throw.
	/// </summary>
	public static readonly Dictionary<string, Type> _nodeTypes = typeof(NodeModelBase).Assembly.GetTypes()
		.Where(t => typeof(NodeModelBase).IsAssignableFrom(t) && !t.IsAbstract).Select(type =>
		{
			var xmlRoot = (XmlRootAttribute) type.GetCustomAttribute(typeof(XmlRootAttribute))!;
			return (xmlRoot.ElementName, type);
		}).ToDictionary(pair => pair.ElementName, pair => pair.type);

	public static readonly XmlSerializerNamespaces _nameSpaces = new();
    
	static NodeCollectionModel()
	{
		_nameSpaces.Add(string.Empty, NodeModelBase.XmlNamespace);
		_nameSpaces.Add("x", "http://www.w3.org/2001/XMLSchema-instance");
	}

	public XmlSchema? GetSchema() => null;

	public void ReadXml(XmlReader reader)
	{
		reader.MoveToContent();
		// An empty element has no end tag, so this flag is read before ReadStartElement consumes
		// the element, and the end-tag read is then skipped.
		var isEmptyElement = reader.IsEmptyElement;

		reader.ReadStartElement();
		if (!isEmptyElement)
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// An element whose name isn't a known node type, a comment or whitespace is skipped.
				if (_nodeTypes.TryGetValue(reader.Name, out var nodeType))
				{
					var nodeSerializer = new XmlSerializer(nodeType);
					var nodeModel = (NodeModelBase) nodeSerializer.Deserialize(reader);
					Items.Add(nodeModel);
				}
				else
					reader.Skip();
			}

			reader.ReadEndElement();
		}
	}

	public void WriteXml(XmlWriter writer)
	{
		if (Items.Count == 0) return;
		
		foreach (var node in Items)
		{
			var serializer = new XmlSerializer(node.GetType());
			serializer.Serialize(writer, node, _nameSpaces);
		}
	}
}
