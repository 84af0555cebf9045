// Stand-in for the SharpDX.Direct3D9 package (not served): IDirect3DDevice9Ex from
// IDirect3D9Ex::CreateDeviceEx.
using System;
using System.Runtime.InteropServices;

namespace SharpDX.Direct3D9
{
    public unsafe class DeviceEx : ComObject
    {
        public DeviceEx(Direct3DEx direct3D, int adapter, DeviceType deviceType, IntPtr focusWindow,
            CreateFlags createFlags, PresentParameters presentParameters)
            : base(Create(direct3D, adapter, deviceType, focusWindow, createFlags, presentParameters))
        {
        }

        /// <summary>IDirect3D9Ex::CreateDeviceEx; a windowed device takes no full-screen display mode.</summary>
        private static IntPtr Create(Direct3DEx direct3D, int adapter, DeviceType deviceType, IntPtr focusWindow,
            CreateFlags createFlags, PresentParameters presentParameters)
        {
            IntPtr device;
            var create = (delegate* unmanaged[Stdcall]<IntPtr, uint, int, IntPtr, int, PresentParameters*, void*, IntPtr*, int>)
                Native.Slot(direct3D.NativePointer, 20);
            Marshal.ThrowExceptionForHR(create(direct3D.NativePointer, (uint)adapter, (int)deviceType, focusWindow,
                (int)createFlags, &presentParameters, null, &device));
            return device;
        }
    }
}
