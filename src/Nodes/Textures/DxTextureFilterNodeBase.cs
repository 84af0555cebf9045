/*
 * Adds a texture Input to texture nodes, lets the width and height editors take their sizes from
 * the connected texture, and creates a linear sampler for derived shaders.
 */
using SharpDX.Direct3D11;
using Intromat.ViewModels;
using NodeNetwork.Toolkit.ValueNode;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using Intromat.Model.Compiler;
using Splat;
using Intromat.Graphics;
using Intromat.Views;

namespace Intromat.Nodes.Textures
{
    public abstract class DxTextureFilterNodeBase : DxTextureNodeBase
    {
        protected SamplerState? _samplerState;

        protected DxTextureFilterNodeBase()
        {
            Input = new CodeGenInputViewModel<TextureValue>(ViewModels.EPortType.Texture)
            {
                Name = "Input",
                Group = Width.Group
            };
            Inputs.Add(Input);

            var changed = Input.ValueChanged;
            // When no texture is connected, the size offered is 0.
            WidthEditor.InputValueProvider = changed.Select(input => input?.Width ?? 0);
            HeightEditor.InputValueProvider = changed.Select(input => input?.Height ?? 0);
        }

        /// <summary>
        /// MemberNotNull lets derived UpdateFrame code use _samplerState with the null-forgiving
        /// operator once the base setup has run.
        /// </summary>
        [MemberNotNull(nameof(_samplerState))]
        protected override void CreateDeviceResources(Device device)
        {
            base.CreateDeviceResources(device);

            // Linear min, mag and mip filtering smooths input textures that are sampled at a size
            // other than their own.
            SamplerStateDescription ssDesc = SamplerStateDescription.Default();
            ssDesc.Filter = SharpDX.Direct3D11.Filter.MinMagMipLinear;
            _samplerState = new SamplerState(device, ssDesc);
        }

        public ValueNodeInputViewModel<TextureValue> Input { get; }
    }
}
