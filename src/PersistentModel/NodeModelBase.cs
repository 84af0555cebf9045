/*
 * Common base of saved nodes: each has a Guid and a name and creates its own view model; the root
 * elements share XmlNamespace.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Intromat.ViewModels;

namespace Intromat.PersistentModel;

public abstract class NodeModelBase
{
	[XmlAttribute] public Guid Guid { get; set; }
    
	[XmlAttribute, DefaultValue("")] public string Name { get; set; } = "";

	protected NodeModelBase() { }

	public const string XmlNamespace = "http://xmlns.example/intromat";

	public abstract CodeGenNodeViewModel CreateViewModel();
}
