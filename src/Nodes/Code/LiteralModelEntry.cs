using System.Xml.Serialization;
using Intromat.Nodes.Textures;
using Intromat.PersistentModel;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// A saved editor value keyed by its input's name. Literal names every model it can hold, so
    /// XmlSerializer can write and read it.
    /// </summary>
    public class LiteralModelEntry
    {
        [XmlAttribute] public string Key { get; set; } = "";

        [XmlElement(typeof(FloatLiteralModel))]
        [XmlElement(typeof(IntLiteralModel))]
        [XmlElement(typeof(BooleanLiteralModel))]
        [XmlElement(typeof(SamplerLiteralModel))]
        public NodeModelBase? Literal { get; set; }
    }
}
