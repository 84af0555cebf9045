/*
 * Saved layout for one node, keyed by Guid: position and collapsed flag.
 */
using System;
using System.ComponentModel;

namespace Intromat.PersistentModel;

public class NodeMetaData
{
	public Guid Node { get; set; }
	public PositionModel Position { get; set; }
	[DefaultValue(false)] public bool IsCollapsed { get; set; }
}
