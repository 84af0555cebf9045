/*
 * Holds no data; both constructors, the copying one included, do nothing.
 */
using SharpDX.Direct3D11;

namespace Intromat.Model.Compiler
{
    public class MeshValue
    {
        public MeshValue()
        {
        }

        public MeshValue(MeshValue other)
        {
        }
    }
}
