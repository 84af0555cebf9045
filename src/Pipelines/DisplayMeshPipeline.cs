/*
 * Draws the texture in ShaderResourceView as an opaque quad that fills the largest centred square
 * of the context's current viewport. The constructor compiles both inline shaders and builds the
 * sampler, rasterizer and depth states once. Apply then binds all of them on the shared context
 * and issues a four-vertex draw with no vertex or index buffer, because the vertex shader derives
 * each corner from SV_VertexID. ShaderResourceView must be set before Apply; Apply unbinds it from
 * the pixel shader after drawing but keeps the field.
 */
using System;
using System.Linq;
using System.Windows;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.D3DCompiler;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D11.Device;
using DataStream = SharpDX.DataStream;
using DataBox = SharpDX.DataBox;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Buffer = SharpDX.Direct3D11.Buffer;
using DataPointer = SharpDX.DataPointer;

namespace Intromat.Pipelines
{
    public class DisplayMeshPipeline
    {
        private readonly VertexShader _vs;
        private readonly PixelShader _ps;
        private readonly DeviceContext _context;
        private readonly SamplerState _sampler;
        private ShaderResourceView _srv;
        private readonly RasterizerState _rs;
        private readonly DepthStencilState _dss;

        public ShaderResourceView ShaderResourceView { get => _srv; set => _srv = value; }

        /// <summary>
        /// Vertex IDs 0 to 3 give uv (0,0), (1,0), (0,1) and (1,1), which form a quad covering clip
        /// space as a triangle strip. Clip y points up, so it is 1 - 2v and texture row 0 draws at
        /// the top.
        /// </summary>
        const string _vertexShader = @"void main(in uint i : SV_VertexID, out float2 uv : TEXCOORD, out float4 pos : SV_Position) { uv = float2(i % 2, i / 2); pos = float4(uv.x * 2 - 1, 1 - uv.y * 2, 0.5, 1); }";
        /// <summary>
        /// Samples the texture at slot 0 with the sampler at slot 0, discards its alpha and writes
        /// 1 instead, so the quad is always opaque.
        /// </summary>
        const string _pixelShader = @"Texture2D t; SamplerState s; float4 main(in float2 uv : TEXCOORD) : SV_Target0 { return float4(t.Sample(s, uv).xyz, 1); }";

        public DisplayMeshPipeline(Device device, DeviceContext context)
        {
            var flags = new ShaderFlags();
            flags |= ShaderFlags.Debug;

            // Both shaders are compiled here with debug information; the vs_5_0 and ps_5_0
            // profiles need a Direct3D 11 feature level device.
            _vs = new VertexShader(device, ShaderBytecode.Compile(_vertexShader, "main", "vs_5_0", flags).Bytecode.Data);
            _ps = new PixelShader(device, ShaderBytecode.Compile(_pixelShader, "main", "ps_5_0", flags).Bytecode.Data);

            _context = context;

            // Create sampler
            var descSampler = new SamplerStateDescription()
            {
                Filter = Filter.MinMagMipLinear,
                AddressU = TextureAddressMode.Clamp,
                AddressV = TextureAddressMode.Clamp,
                AddressW = TextureAddressMode.Clamp
            };
            // Clamp addressing stops samples at the quad's edges, near uv 0 and 1, from blending
            // in texels from the opposite side.
            _sampler = new SamplerState(device, descSampler);

            // Setup rasterizer state
            var descRS = RasterizerStateDescription.Default();
            // Culling is off, so the strip's triangles are drawn whatever winding the corner order
            // gives them.
            descRS.CullMode = CullMode.None;
            descRS.IsDepthClipEnabled = false;
            _rs = new RasterizerState(device, descRS);

            // Setup output merger state
            var descDSS = DepthStencilStateDescription.Default();
            // Depth testing is off, so whatever the depth buffer already holds never hides the
            // quad.
            descDSS.IsDepthEnabled = false;
            _dss = new DepthStencilState(device, descDSS);
        }

        public void Apply()
        {
            // Set graphics state
            var viewport = _context.Rasterizer.GetViewports<SharpDX.Mathematics.Interop.RawViewportF>()[0];
            // At least one viewport must already be bound, since element 0 is read. The result is
            // a centred square: an 800 by 600 viewport gives size 600, x 100 and y 0.
            var size = Math.Min(viewport.Width, viewport.Height);
            var x = size < viewport.Width ? (viewport.Width - size) / 2f : 0;
            var y = size < viewport.Height ? (viewport.Height - size) / 2f : 0;
            // This overwrites the context's viewport, and the square viewport stays set after
            // Apply returns.
            _context.Rasterizer.SetViewport(x, y, size, size);

            _context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            _context.VertexShader.Set(_vs);
            _context.PixelShader.Set(_ps);
            // Slot 0 matches the pixel shader's single Texture2D. After the draw, a one-element
            // array holding null clears this slot, so the view does not stay bound as shader
            // input.
            _context.PixelShader.SetShaderResources(0, _srv);
            _context.PixelShader.SetSampler(0, _sampler);
            _context.Rasterizer.State = _rs;
            _context.OutputMerger.DepthStencilState = _dss;

            // Draw
            _context.Draw(4, 0);

            // Cleanup
            _context.PixelShader.SetShaderResources(0, new ShaderResourceView[1]);
        }
    }
}
