/*
 * Blends a source texture with a target texture on the GPU using a selectable mode, and saves that
 * mode. The model stores the mode and rebuilds the node; the node adds Target and mode ports to
 * the inherited Input, Width and Height ports. A constant buffer and the compute shader are
 * created once. On each frame the mode is written into the buffer, both inputs and the output are
 * bound, and one shader thread computes each output pixel.
 */
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels;
using NodeNetwork.Toolkit.ValueNode;
using ReactiveUI;
using Splat;
using System;
using DynamicData;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Diagnostics.CodeAnalysis;
using Intromat.Graphics;
using Intromat.Views;
using System.Xml.Serialization;
using Intromat.Nodes.Code;

namespace Intromat.Nodes.Textures
{
    [XmlRoot("Blend2DColor", Namespace = "http://torraro.org/intromat")]
    public class Blend2DColorModel : DxTextureModelBase
    {
        public EBlendMode BlendMode { get; set; }

        /// <summary>
        /// The enum order is the shader's mode number: Multiply is 0, which matches case 0 and
        /// multiplies source and target per channel. A mode with no matching case leaves the output
        /// pixels unwritten.
        /// </summary>
        public enum EBlendMode
        {
            Multiply,
        }

        public override Intromat.ViewModels.CodeGenNodeViewModel CreateViewModel()
        {
            return new Blend2DColorNode();
        }
    }

    public class Blend2DColorNode : DxTextureFilterNodeBase
    {
        static Blend2DColorNode()
        {
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<Blend2DColorNode>));
        }

        private SharpDX.Direct3D11.Buffer? _constantBuffer;
        private ComputeShader? _cs;

        /// <summary>
        /// Each thread samples both inputs at the same normalized coordinate as its output pixel,
        /// so inputs of other sizes are stretched to the output through the node's linear sampler.
        /// </summary>
        private const string _computeShader =
@"cbuffer cb
        {
            int m;
        }
        
        Texture2D tSource;
        Texture2D tTarget;
        SamplerState ss;
        RWTexture2D<float4> o;
        [numthreads(16,16,1)]
        void main(in uint3 i : SV_DispatchThreadID)
        {
            float2 dim;
            o.GetDimensions(dim.x, dim.y);
            float2 uv = i.xy / dim;
            float4 src = tSource.SampleLevel(ss, uv, 0);
            float4 dst = tTarget.SampleLevel(ss, uv, 0);
            switch (m)
            {
                case 0: o[i.xy] = src * dst; break;
            }
        }";
        /// <summary>
        /// Its integer value drives the BlendMode port, and it is cast to and from the enum on save
        /// and load.
        /// </summary>
        public EnumEditorViewModel BlendModeEditor { get; } = new EnumEditorViewModel(typeof(Blend2DColorModel.EBlendMode));

        public Blend2DColorNode()
        {
            Name = "Blend";
            // Placed in the inherited Texture group, next to Input, Width and Height.
            Target = new CodeGenInputViewModel<TextureValue>(ViewModels.EPortType.Texture)
            {
                Name = "Target",
                Group = Width.Group
            };
            Inputs.Add(Target);

            BlendMode = new CodeGenInputViewModel<int>(ViewModels.EPortType.None)
            {
                Name = "Blend mode",
                Group = Width.Group,
                Editor = BlendModeEditor
            };
            Inputs.Add(BlendMode);
        }

        public override PersistentModel.NodeModelBase CreateModel()
        {
            return new Blend2DColorModel();
        }

        public override void SaveModel(PersistentModel.NodeModelBase model)
        {
            base.SaveModel(model);

            Blend2DColorModel entity = (Blend2DColorModel)model;
            entity.BlendMode = (Blend2DColorModel.EBlendMode)BlendModeEditor.Value;
        }

        public override void LoadModel(PersistentModel.NodeModelBase model)
        {
            base.LoadModel(model);

            Blend2DColorModel entity = (Blend2DColorModel)model;
            BlendModeEditor.Value = (int)entity.BlendMode;
        }

        protected override void CreateDeviceResources(Device device)
        {
            base.CreateDeviceResources(device);

            // Constant buffers are sized in multiples of 16 bytes, so the single int mode takes a
            // full 16. Dynamic usage with CPU write lets each frame overwrite it.
            BufferDescription cbDesc = new BufferDescription(16, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None,0);
            _constantBuffer = new SharpDX.Direct3D11.Buffer(device, cbDesc);
            var shaderFlags = ShaderFlags.None;
            shaderFlags |= ShaderFlags.Debug;
            // Compiled from HLSL source at run time, with the cs_5_0 profile and the main entry
            // point.
            _cs = new ComputeShader(device, ShaderBytecode.Compile(_computeShader, "main", "cs_5_0", shaderFlags).Bytecode.Data);
        }

        protected override unsafe void UpdateFrame(Device device, DeviceContext context)
        {
            base.UpdateFrame(device, context);

            ShaderResourceView? src = Input.Value?.ShaderResourceView;
            ShaderResourceView? dst = Target.Value?.ShaderResourceView;

            // Without both input textures nothing is dispatched, and the output keeps its earlier
            // content.
            if(src == null || dst == null)
            {
                return;
            }

            // WriteDiscard hands out fresh memory, so only the first of the four ints is set; the
            // shader reads nothing beyond it.
            context.MapSubresource(_constantBuffer, 0, MapMode.WriteDiscard, MapFlags.None, out DataStream dStream);
            Span<int> constants = new Span<int>((void*)dStream.DataPointer, 4);
            constants[0] = BlendMode.Value;
            context.UnmapSubresource(_constantBuffer, 0);

            context.ComputeShader.SetConstantBuffer(0, _constantBuffer);
            context.ComputeShader.SetShaderResource(0, src);
            context.ComputeShader.SetShaderResource(1, dst);
            // The sampler and _output are set by the base UpdateFrame, which runs first.
            context.ComputeShader.SetSampler(0, _samplerState!);
            context.ComputeShader.Set(_cs);
            context.ComputeShader.SetUnorderedAccessView(0, _output!.UnorderedAccessView);
            // Groups are 16x16 threads, to match numthreads, and the count rounds up. A
            // 100-pixel-wide output gives (100+15)/16 = 7 groups, or 112 threads, so the edge
            // pixels are covered.
            context.Dispatch((_texDesc.Width + 15) / 16, (_texDesc.Height + 15) / 16, 1);
            // Unbinding afterwards means the output is not left bound for writing when another
            // node reads it as a shader input.
            context.ComputeShader.SetShaderResource(0, null);
            context.ComputeShader.SetShaderResource(1, null);
            context.ComputeShader.SetUnorderedAccessView(0, null);
        }

        public ValueNodeInputViewModel<TextureValue> Target { get; }
        public ValueNodeInputViewModel<int> BlendMode { get; }
    }
}
