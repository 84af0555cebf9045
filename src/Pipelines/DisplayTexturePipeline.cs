/*
 * Renders the texture in ShaderResourceView as a full-colour, alpha-free quad inside a square,
 * centred sub-region of the viewport already set on the context. Construction compiles the inline
 * vertex and pixel shaders and creates fixed sampler, rasterizer and depth-stencil states. Each
 * Apply rebinds that state, replaces the viewport with the square, draws four vertices generated
 * in the vertex shader without any buffers, and finally clears pixel shader slot 0. The view must
 * be assigned before Apply is called.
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
    public class DisplayTexturePipeline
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
        /// IDs 0 to 3 give uv corners (0,0), (1,0), (0,1) and (1,1), which the triangle strip turns
        /// into a quad covering clip space. Clip y points up, so it is 1 - 2v and texture row 0
        /// draws at the top.
        /// </summary>
        const string _vertexShader = @"void main(in uint i : SV_VertexID, out float2 uv : TEXCOORD, out float4 pos : SV_Position) { uv = float2(i % 2, i / 2); pos = float4(uv.x * 2 - 1, 1 - uv.y * 2, 0.5, 1); }";
        /// <summary>
        /// Alpha from the sampled texel is replaced by 1, so the output is always opaque; only the
        /// rgb channels of the texture reach the target.
        /// </summary>
        const string _pixelShader = @"Texture2D t; SamplerState s; float4 main(in float2 uv : TEXCOORD) : SV_Target0 { return float4(t.Sample(s, uv).xyz, 1); }";

        public DisplayTexturePipeline(Device device, DeviceContext context)
        {
            var flags = new ShaderFlags();
            flags |= ShaderFlags.Debug;

            // Compilation happens once per instance with the Debug flag; the 5_0 profiles need a
            // Direct3D 11 class device.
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
            // Linear filtering across min, mag and mip levels, with clamped addressing so uv 0 and
            // 1 do not wrap onto the opposite edge.
            _sampler = new SamplerState(device, descSampler);

            // Setup rasterizer state
            var descRS = RasterizerStateDescription.Default();
            // Without culling, triangle winding in the strip has no effect on whether the quad
            // appears.
            descRS.CullMode = CullMode.None;
            descRS.IsDepthClipEnabled = false;
            _rs = new RasterizerState(device, descRS);

            // Setup output merger state
            var descDSS = DepthStencilStateDescription.Default();
            // The depth buffer is neither tested nor relied on, so existing depth content cannot
            // reject the quad.
            descDSS.IsDepthEnabled = false;
            _dss = new DepthStencilState(device, descDSS);
        }

        public void Apply()
        {
            // Set graphics state
            var viewport = _context.Rasterizer.GetViewports<SharpDX.Mathematics.Interop.RawViewportF>()[0];
            // Reads viewport 0, so one must be bound beforehand. The square side is the shorter
            // dimension and the leftover space is split evenly: 1024 by 768 gives size 768, x 128
            // and y 0.
            var size = Math.Min(viewport.Width, viewport.Height);
            var x = size < viewport.Width ? (viewport.Width - size) / 2f : 0;
            var y = size < viewport.Height ? (viewport.Height - size) / 2f : 0;
            // The square replaces the previous viewport and remains in effect after Apply.
            _context.Rasterizer.SetViewport(x, y, size, size);

            _context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleStrip;
            _context.VertexShader.Set(_vs);
            _context.PixelShader.Set(_ps);
            // The view is bound at slot 0 for this draw only; after Draw, slot 0 is reset with a
            // one-element array containing null.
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
