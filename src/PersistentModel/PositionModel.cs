/*
 * X/Y pair stored as XML attributes, implicitly convertible to a WPF Point.
 */
using System.Windows;
using System.Xml.Serialization;

namespace Intromat.PersistentModel;

public struct PositionModel
{
	[XmlAttribute] public double X { get; set; }
	[XmlAttribute] public double Y { get; set; }

	public static implicit operator Point(PositionModel position)
	{
		return new(position.X, position.Y);
	}
}
