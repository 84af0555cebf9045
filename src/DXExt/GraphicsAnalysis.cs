using System;
using SharpDX;

namespace Intromat.DXExt
{
    /// <summary>
    /// IDXGraphicsAnalysis: marks the frames between BeginCapture and EndCapture for the attached
    /// graphics debugger.
    /// </summary>
    public unsafe class GraphicsAnalysis : ComObject
    {
        public GraphicsAnalysis(IntPtr nativePointer) : base(nativePointer)
        {
        }

        public void BeginCapture()
        {
            Call(3);
        }

        public void EndCapture()
        {
            Call(4);
        }

        /// <summary>Calls the parameterless void method at the given vtable slot.</summary>
        private void Call(int slot)
        {
            var method = (delegate* unmanaged[Stdcall]<IntPtr, void>)(*(IntPtr**)NativePointer)[slot];
            method(NativePointer);
        }
    }
}
