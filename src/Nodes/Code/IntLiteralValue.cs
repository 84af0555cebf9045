using System;

namespace Intromat.Nodes.Code
{
    public class IntLiteralValue : LiteralValueBase<int>
    {
        /// <summary>
        /// Texture size in pixels. Sizes are powers of two: Parent gives 2^(ParentValue + Value),
        /// Input gives InputValue * 2^Value and Custom gives 2^Value, kept within 1..4096 pixels:
        /// 4096² at 8 bytes a pixel is 128 MB, the largest resource every Direct3D 11 device accepts.
        /// </summary>
        public int EvaluateDimension()
        {
            var size = RelativeSource switch
            {
                ERelativeSource.Parent => Math.Pow(2, ParentValue + Value),
                ERelativeSource.Input => InputValue * Math.Pow(2, Value),
                _ => Math.Pow(2, Value)
            };
            return (int)Math.Clamp(size, 1, 4096);
        }
    }
}
