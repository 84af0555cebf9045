/*
 * Defines a sampler description whose filter and address mode raise ReactiveUI change
 * notifications, and pairs it with XML-serializable literal model and value types built on the
 * generic literal bases. The literal value also holds a Direct3D 11 SamplerState next to that
 * description.
 */
using ReactiveUI;
using SharpDX.Direct3D11;
using System.Xml.Serialization;

using Intromat.Nodes.Code;
using Intromat.ViewModels;
using System.Reactive.Disposables;
using MoreLinq;

namespace Intromat.Nodes.Textures
{
    public class SamplerDesc : ReactiveObject
    {
        public SamplerDesc() { }

        public Filter Filter
        {
            get => _filter;
            // RaiseAndSetIfChanged notifies observers only when the assigned filter differs from
            // the stored one.
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }

        public TextureAddressMode Address
        {
            get => _address;
            set => this.RaiseAndSetIfChanged(ref _address, value);
        }

        /// <summary>
        /// Both fields start from SharpDX's default sampler description.
        /// </summary>
        private Filter _filter = SamplerStateDescription.Default().Filter;
        /// <summary>
        /// One address mode serves the description, so its default is read from the U axis.
        /// </summary>
        private TextureAddressMode _address = SamplerStateDescription.Default().AddressU;
    }

    [XmlRoot("SamplerLiteral", Namespace = "http://studio.example/intromat")]
    public sealed class SamplerLiteralModel : LiteralModelBase<SamplerDesc>
    {
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return null;
        }
    }

    public class SamplerLiteralValue : LiteralValueBase<SamplerDesc>
    {
        public SamplerState SamplerState { get; set; }
    }
}
