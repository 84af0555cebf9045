using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Intromat.Nodes.Textures
{
    [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrder("Transform 2D", 1)]
    public class Transform2DColorNode : DxTextureFilterNodeBase
    {
        private Buffer? _constantBuffer;
        private ComputeShader? _cs;
        static Transform2DColorNode()
        {
            Splat.Locator.CurrentMutable.Register(() => new Views.CodeGenNodeView(), typeof(IViewFor<Transform2DColorNode>));
        }

        public Transform2DColorNode()
        {
            Name = "Transform 2D";

            var transform2DGroup = new EndpointGroup("Transform 2D");

            Clamp = new CodeGenInputViewModel<ITypedExpression<bool>>(EPortType.Boolean)
            {
                Name = "Clamp",
                Group = transform2DGroup,
                Editor = ClampEditor,
            };
            Inputs.Add(Clamp);

            ScaleX = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Scale X",
                Group = transform2DGroup,
                Editor = ScaleXEditor,
            };
            Inputs.Add(ScaleX);

            ScaleY = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Scale Y",
                Group = transform2DGroup,
                Editor = ScaleYEditor,
            };
            Inputs.Add(ScaleY);

            OffsetX = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Offset X",
                Group = transform2DGroup,
                Editor = OffsetXEditor,
            };
            Inputs.Add(OffsetX);

            OffsetY = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Offset Y",
                Group = transform2DGroup,
                Editor = OffsetYEditor,
            };
            Inputs.Add(OffsetY);

            Rotate = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Rotate",
                Group = transform2DGroup,
                Editor = RotateEditor,
            };
            Inputs.Add(Rotate);
        }

        public BooleanExpressionEditorViewModel ClampEditor { get; }
            = new BooleanExpressionEditorViewModel();

        public FloatExpressionEditorViewModel ScaleXEditor { get; }
            = new FloatExpressionEditorViewModel()
            {
                CustomValue = 1f,
                MaxValue = 4f
            };

        public FloatExpressionEditorViewModel ScaleYEditor { get; }
            = new FloatExpressionEditorViewModel()
            {
                CustomValue = 1f,
                MaxValue = 4f
            };

        public FloatExpressionEditorViewModel OffsetXEditor { get; }
            = new FloatExpressionEditorViewModel()
            {
                MinValue = -1f,
                MaxValue = 1f
            };

        public FloatExpressionEditorViewModel OffsetYEditor { get; }
            = new FloatExpressionEditorViewModel()
            {
                MinValue = -1f,
                MaxValue = 1f
            };

        public FloatExpressionEditorViewModel RotateEditor { get; }
            = new FloatExpressionEditorViewModel()
            {
                MaxValue = System.MathF.PI*2,
            };

        public ValueNodeInputViewModel<ITypedExpression<bool>> Clamp { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> ScaleX { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> ScaleY { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> OffsetX { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> OffsetY { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> Rotate { get; }

        public override NodeModelBase CreateModel() =>
            new Transform2DColorModel();

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            var tm = (Transform2DColorModel)model;
            tm.ScaleX = ScaleXEditor.CreateModel();
            tm.ScaleY = ScaleYEditor.CreateModel();
            tm.OffsetX = OffsetXEditor.CreateModel();
            tm.OffsetY = OffsetYEditor.CreateModel();
            tm.Rotate = RotateEditor.CreateModel();
            tm.Clamp = ClampEditor.CreateModel();
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);

            var tm = (Transform2DColorModel)model;
            ScaleXEditor.LoadModel(tm.ScaleX);
            ScaleYEditor.LoadModel(tm.ScaleY);
            OffsetXEditor.LoadModel(tm.OffsetX);
            OffsetYEditor.LoadModel(tm.OffsetY);
            RotateEditor.LoadModel(tm.Rotate);
            ClampEditor.LoadModel(tm.Clamp);
        }


        [MemberNotNull(nameof(_constantBuffer))]
        [MemberNotNull(nameof(_cs))]
        protected override void CreateDeviceResources(SharpDX.Direct3D11.Device device)
        {
            base.CreateDeviceResources(device);

            var cbd = new BufferDescription(
                    SharpDX.Utilities.SizeOf<float>() * 8,
                    ResourceUsage.Dynamic,
                    BindFlags.ConstantBuffer,
                    CpuAccessFlags.Write,
                    ResourceOptionFlags.None,
                    default);

            _constantBuffer = new Buffer(device, cbd);

			var shaderFlags = ShaderFlags.None;
#if DEBUG
			shaderFlags |= ShaderFlags.Debug;
#endif

            _cs = new ComputeShader(
                device,
                ShaderBytecode.Compile(_computeShader, "main", "cs_5_0", shaderFlags).Bytecode.Data);
        }


        protected override unsafe void UpdateFrame(Device device, DeviceContext context)
        {
            base.UpdateFrame(device, context);

            var srv = Input.Value?.ShaderResourceView;

            if (srv is null)
            {
                return;
            }

            context.MapSubresource(_constantBuffer,
                    0,
                    SharpDX.Direct3D11.MapMode.WriteDiscard,
                    SharpDX.Direct3D11.MapFlags.None,
                    out var data);

            var floatSpan = new System.Span<float>((void*)data.DataPointer, 8);
            var intSpan = new System.Span<int>((void*)data.DataPointer, 8);

            floatSpan[0] = ScaleX.Value.Evaluate();
            floatSpan[1] = ScaleY.Value.Evaluate();
            floatSpan[2] = OffsetX.Value.Evaluate();
            floatSpan[3] = OffsetY.Value.Evaluate();
            floatSpan[4] = Rotate.Value.Evaluate();

            intSpan[5] = Clamp.Value.Evaluate() ? 1 : 0;

            context.UnmapSubresource(_constantBuffer, 0);

            context.ComputeShader.SetConstantBuffer(0, _constantBuffer);
            context.ComputeShader.SetShaderResource(0, srv);
            context.ComputeShader.SetSampler(0, _samplerState);
            context.ComputeShader.Set(_cs);
            context.ComputeShader.SetUnorderedAccessView(0, _output?.UnorderedAccessView);
            context.Dispatch((_texDesc.Width + 15) / 16, (_texDesc.Height + 15) / 16, 1);
            context.ComputeShader.SetShaderResource(0, null);
            context.ComputeShader.SetUnorderedAccessView(0, null);
        }

        private const string _computeShader =
            @"cbuffer cb
        {
            float2 s;
            float2 p;
            float r;
            int c;
        }
        
        Texture2D t;
        SamplerState ss;
        RWTexture2D<float4> o;
        [numthreads(16,16,1)]
        void main(in uint3 i : SV_DispatchThreadID)
        {
            float sa, ca;
            sincos(r, sa, ca);
            float2 dim;
            o.GetDimensions(dim.x, dim.y);
            float2 uv = i.xy / dim;
            uv -= p;
            uv = uv * 2 - 1;
            uv = mul(uv, float2x2(ca, -sa, sa, ca));
            uv /= s;
            uv = uv * .5 + .5;
            if (c == 0) uv = frac(uv);
            o[i.xy] = t.SampleLevel(ss, uv, 0);
        }";
    }
}
