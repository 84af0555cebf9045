/*
 * Holds the XML-serializable model of a shader-generated texture: an optional string-literal
 * source and an array of literal input entries, both null until assigned. Its factory method
 * produces a ShaderTextureNode view model.
 */
using System.Xml.Serialization;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using MoreLinq;

using SharpDX.Direct3D11;
using SharpDX.Direct3D;

using NodeNetwork.ViewModels;

using Intromat.Nodes.Code;
using Intromat.ViewModels;
using ReactiveUI;

namespace Intromat.Nodes.Textures
{
    [XmlRoot("ShaderTexture", Namespace = "http://studio.example/intromat")]
    public sealed class ShaderTextureModel : DxTextureModelBase
    {
        public StringLiteralModel Source { get; set; } = null;

        public LiteralModelEntry[] InputValues { get; set; } = null;

        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new ShaderTextureNode();
        }
    }
}
