// Stand-in for the SharpDX.Direct3D9 package (not served): the d3d9.dll entry point and COM vtable
// slots that the stand-in's classes call.
using System;
using System.Runtime.InteropServices;

namespace SharpDX.Direct3D9
{
    internal static unsafe class Native
    {
        /// <summary>D3D_SDK_VERSION of d3d9.h.</summary>
        public const int SdkVersion = 32;

        [DllImport("d3d9.dll")]
        public static extern int Direct3DCreate9Ex(int sdkVersion, out IntPtr direct3D);

        /// <summary>Returns the function at the given slot of a COM object's vtable.</summary>
        public static IntPtr Slot(IntPtr comObject, int index)
        {
            return (*(IntPtr**)comObject)[index];
        }
    }
}
