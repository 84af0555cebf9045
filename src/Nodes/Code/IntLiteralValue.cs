using System;

namespace Intromat.Nodes.Code
{
    public class IntLiteralValue : LiteralValueBase<int>
    {
        /// <summary>
        /// Texture size in pixels. Sizes are powers of two: Parent gives 2^(ParentValue + Value),
        /// Input gives InputValue * 2^Value and Custom gives 2^Value, never less than 1 pixel.
        /// </summary>
        public int EvaluateDimension()
        {
            var size = RelativeSource switch
            {
                ERelativeSource.Parent => Math.Pow(2, ParentValue + Value),
                ERelativeSource.Input => InputValue * Math.Pow(2, Value),
                _ => Math.Pow(2, Value)
            };
            return Math.Max(1, (int)size);
        }
    }
}
