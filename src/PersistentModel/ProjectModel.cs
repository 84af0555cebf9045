/*
 * Project file root: a name attribute and one Module element per module path, relative to the
 * project folder.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

[XmlRoot("Project", Namespace = NodeModelBase.XmlNamespace)]
public class ProjectModel
{
	[XmlAttribute] public string Name { get; set; } = null!;

	[XmlElement("Module")] public List<string> Modules { get; set; } = new();
}
