/*
 * Describes a texture by its size and its shader resource and unordered access views; the copy
 * constructor copies all four.
 */
using SharpDX.Direct3D11;

namespace Intromat.Model.Compiler
{
    public class TextureValue
    {
        public TextureValue()
        {
        }

        public TextureValue(TextureValue other)
        {
            Width = other.Width;
            Height = other.Height;
            // The views are copied as references, so the copy shares the same view objects.
            ShaderResourceView = other.ShaderResourceView;
            UnorderedAccessView = other.UnorderedAccessView;
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public ShaderResourceView ShaderResourceView { get; set; }
        public UnorderedAccessView UnorderedAccessView { get; set; }
    }
}
