/*
 * Draws a tiled, scaled and rotated shape mask into the node's output texture on the GPU, using a
 * compute shader that writes one float per pixel. Each parameter is a graph input backed by an
 * editor, and the editors also supply the values saved to and loaded from Shape2DGrayscaleModel.
 * CreateDeviceResources builds the constant buffer and compiles the shader. UpdateFrame depends on
 * both, because every frame it evaluates the inputs, packs them into that buffer and dispatches
 * one thread per pixel. Each thread writes 1 inside the shape and 0 outside.
 */
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using System;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using ReactiveUI;
using Intromat.Views;

namespace Intromat.Nodes.Textures
{
    [CategoryOrder("Shape 2D", 1)]
    public class Shape2DGrayscaleNode : DxTextureNodeBase
    {
        /// <summary>
        /// Registers CodeGenNodeView as the view that Splat resolves for this node type, once, when
        /// the class is first used.
        /// </summary>
        static Shape2DGrayscaleNode()
        {
            Splat.Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<Shape2DGrayscaleNode>));
        }


        /// <summary>
        /// Each thread turns its pixel into uv in 0..1 and, when r is set, rotates uv by 45° about
        /// the centre. It then repeats uv t times per axis with frac, recentres it to -1..1,
        /// divides by s and rotates by a. Square returns 1 only where -sx &lt;= uv.x &lt;= sx and
        /// -sy &lt;= uv.y &lt;= sy. Example: with t = 2 on a 256-wide texture, pixel 64 starts at
        /// uv 0.25, becomes 0.5 after tiling and 0 after recentring, which is the middle of a tile.
        /// </summary>
        private const string _computeShader =
@"cbuffer cb
        {
            int t;
            int p;
            float s;
            float sx;
            float sy;
            float a;
            int r;
        }

        float Square(float2 uv)
        {
            return step(uv.x, sx) * step(-sx, uv.x) * step(uv.y, sy) * step(-sy, uv.y);
        }

        RWTexture2D<float> o;
        [numthreads(16,16,1)]
        void main(in uint3 i : SV_DispatchThreadID)
        { 
            float sa, ca;
            sincos(a, sa, ca);
            float2 dim;
            o.GetDimensions(dim.x, dim.y);
            float2 uv = i.xy / dim;
            if (r > 0)
            {
                float f = sqrt(2)/2;
                uv = uv * 2 - 1;
                uv = mul(uv, float2x2(f, -f, f, f));
                uv = uv * .5 + .5;
            }
            uv *= t;
            uv = frac(uv);
            uv = uv * 2 - 1;
            uv /= s;
            uv = mul(uv, float2x2(ca, -sa, sa, ca));
            float z = 0;
            switch (p)
            {
                case 0: z = Square(uv); break;
            }
            o[i.xy] = z;
        }";

        /// <summary>
        /// Dynamic, CPU-writable buffer that holds the seven shader parameters and is rewritten
        /// every frame.
        /// </summary>
        private Buffer _constantBuffer;
        private ComputeShader _cs;

        /// <summary>
        /// Tiling defaults to 1, which draws one copy of the shape, and its editor limits are 1 and
        /// 16.
        /// </summary>
        public IntegerExpressionEditorViewModel TilingEditor { get; } = new() { CustomValue = 1, MinValue = 1, MaxValue = 16 };
        public EnumEditorViewModel PatternEditor { get; } = new(typeof(Shape2DGrayscaleModel.EPattern));
        /// <summary>
        /// Scale divides the recentred uv, so values below 1 enlarge the shape. With scale 1, sizes
        /// of 0.5 make the square span half of each tile on each axis.
        /// </summary>
        public FloatExpressionEditorViewModel ScaleEditor { get; } = new() { CustomValue = 1, MaxValue = 1 };
        public FloatExpressionEditorViewModel SizeXEditor { get; } = new() { CustomValue = .5f, MaxValue = 1 };
        public FloatExpressionEditorViewModel SizeYEditor { get; } = new() { CustomValue = .5f, MaxValue = 1 };
        /// <summary>
        /// The angle is in radians, limited to one full turn, and is passed to sincos in the
        /// shader.
        /// </summary>
        public FloatExpressionEditorViewModel AngleEditor { get; } = new() { MaxValue = (float)Math.Tau };
        public BooleanExpressionEditorViewModel Rotate45Editor { get; } = new();

        /// <summary>
        /// Adds the inputs in display order within one endpoint group. Pattern uses EPortType.None
        /// and gets its value from the enum editor.
        /// </summary>
        public Shape2DGrayscaleNode()
        {
            this.Name = "Shape 2D";

            var group = new EndpointGroup("Shape 2D");
            Inputs.Add(Tiling = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer) { Name = "Tiling", Group = group, Editor = TilingEditor });
            Inputs.Add(Pattern = new CodeGenInputViewModel<int>(EPortType.None) { Name = "Pattern", Group = group, Editor = PatternEditor });
            Inputs.Add(Scale = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float) { Name = "Scale", Group = group, Editor = ScaleEditor });
            Inputs.Add(SizeX = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float) { Name = "Size X", Group = group, Editor = SizeXEditor });
            Inputs.Add(SizeY = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float) { Name = "Size Y", Group = group, Editor = SizeYEditor });
            Inputs.Add(Angle = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float) { Name = "Angle", Group = group, Editor = AngleEditor });
            Inputs.Add(Rotate45 = new CodeGenInputViewModel<ITypedExpression<bool>>(EPortType.Boolean) { Name = "Rotate 45°", Group = group, Editor = Rotate45Editor });
        }

        public ValueNodeInputViewModel<ITypedExpression<int>> Tiling { get; }
        public ValueNodeInputViewModel<int> Pattern { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> Scale { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> SizeX { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> SizeY { get; }
        public ValueNodeInputViewModel<ITypedExpression<float>> Angle { get; }
        public ValueNodeInputViewModel<ITypedExpression<bool>> Rotate45 { get; }

        public override NodeModelBase CreateModel() => new Shape2DGrayscaleModel();
        /// <summary>
        /// Copies each editor's state into the model, storing the pattern by casting the editor's
        /// integer value to the enum.
        /// </summary>
        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            var m = (Shape2DGrayscaleModel)model;
            m.Tiling = TilingEditor.CreateModel();
            m.Pattern = (Shape2DGrayscaleModel.EPattern)PatternEditor.Value;
            m.Scale = ScaleEditor.CreateModel();
            m.SizeX = SizeXEditor.CreateModel();
            m.SizeY = SizeYEditor.CreateModel();
            m.Angle = AngleEditor.CreateModel();
            m.Rotate45 = Rotate45Editor.CreateModel();
        }
        /// <summary>
        /// Reverses SaveModel by pushing each stored value back into its editor. The cast throws if
        /// the model is not a Shape2DGrayscaleModel.
        /// </summary>
        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            var m = (Shape2DGrayscaleModel)model;
            TilingEditor.LoadModel(m.Tiling);
            PatternEditor.Value = (int)m.Pattern;
            ScaleEditor.LoadModel(m.Scale);
            SizeXEditor.LoadModel(m.SizeX);
            SizeYEditor.LoadModel(m.SizeY);
            AngleEditor.LoadModel(m.Angle);
            Rotate45Editor.LoadModel(m.Rotate45);
        }

        /// <summary>
        /// Runs after the base update, then refills the constant buffer, binds the shader and
        /// output view, and dispatches.
        /// </summary>
        protected override void UpdateFrame(Device device, DeviceContext context)
        {
            base.UpdateFrame(device, context);

            // WriteDiscard returns fresh memory and does not keep the old contents, so every
            // parameter the shader reads must be written again on each frame.
            context.MapSubresource(_constantBuffer, MapMode.WriteDiscard, MapFlags.None, out var data);
            unsafe
            {
                // Both spans alias the same mapped memory; ints and floats go into their
                // slots by index, matching the cbuffer layout.
                var fdata = new Span<float>(data.DataPointer.ToPointer(), 8);
                var idata = new Span<int>(data.DataPointer.ToPointer(), 8);
                idata[0] = Tiling.Value.Evaluate();
                idata[1] = Pattern.Value;
                fdata[2] = Scale.Value.Evaluate();
                fdata[3] = SizeX.Value.Evaluate();
                fdata[4] = SizeY.Value.Evaluate();
                fdata[5] = Angle.Value.Evaluate();
                // The shader tests r > 0 as an integer, so the boolean is stored as 1 or 0.
                idata[6] = Rotate45.Value.Evaluate() ? 1 : 0;
            }
            context.UnmapSubresource(_constantBuffer, 0);

            // Binds the buffer to constant slot 0 and sets the shader with no class instances.
            context.ComputeShader.SetConstantBuffer(0, _constantBuffer);
            context.ComputeShader.SetShader(_cs, null, 0);

            context.ComputeShader.SetUnorderedAccessView(0, _output.UnorderedAccessView);
            // Groups are 16x16 threads and the count rounds up, so a 100-pixel width gives 7
            // groups; writes past the texture's edge are dropped.
            context.Dispatch((_texDesc.Width + 15) / 16, (_texDesc.Height + 15) / 16, 1);
            // Unbinding the output view after the dispatch lets the texture be bound elsewhere,
            // for example for reading, without a binding conflict.
            context.ComputeShader.SetUnorderedAccessView(0, null);
        }

        [MemberNotNull(nameof(_constantBuffer))]
        [MemberNotNull(nameof(_cs))]
        protected override void CreateDeviceResources(Device device)
        {
            base.CreateDeviceResources(device);

            // Uses 32 bytes because the seven 4-byte fields take 28, and a constant buffer's size
            // must be a multiple of 16.
            var cbdesc = new BufferDescription(32, ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, 0);
            _constantBuffer = new Buffer(device, cbdesc);

            var shaderFlags = SharpDX.D3DCompiler.ShaderFlags.None;
            // The Debug flag is always added, so the shader is compiled with debug information
            // from the embedded source, with entry point main and profile cs_5_0.
            shaderFlags |= SharpDX.D3DCompiler.ShaderFlags.Debug;
            _cs = new ComputeShader(device, SharpDX.D3DCompiler.ShaderBytecode.Compile(_computeShader, "main", "cs_5_0", shaderFlags).Bytecode);
        }
    }
}
