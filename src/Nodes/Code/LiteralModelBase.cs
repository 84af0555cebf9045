using System.Xml.Serialization;
using Intromat.PersistentModel;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// Saved form of a literal: only the custom value and the relative source. Parent and input
    /// values come back from their live providers.
    /// </summary>
    public abstract class LiteralModelBase<T> : NodeModelBase
    {
        public T Value { get; set; }

        [XmlAttribute] public ERelativeSource RelativeSource { get; set; }
    }
}
