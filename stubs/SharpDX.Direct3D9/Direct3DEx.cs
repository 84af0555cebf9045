// Stand-in for the SharpDX.Direct3D9 package (not served): IDirect3D9Ex from Direct3DCreate9Ex, with the
// adapter count and each adapter's monitor.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SharpDX.Direct3D9
{
    public unsafe class Direct3DEx : ComObject
    {
        public Direct3DEx() : base(Create())
        {
        }

        private static IntPtr Create()
        {
            Marshal.ThrowExceptionForHR(Native.Direct3DCreate9Ex(Native.SdkVersion, out var direct3D));
            return direct3D;
        }

        /// <summary>IDirect3D9::GetAdapterCount.</summary>
        public int AdapterCount =>
            (int)((delegate* unmanaged[Stdcall]<IntPtr, uint>)Native.Slot(NativePointer, 4))(NativePointer);

        /// <summary>Every adapter with its monitor, in ordinal order.</summary>
        public IEnumerable<AdapterInformationEx> AdaptersEx
        {
            get
            {
                var adapters = new List<AdapterInformationEx>();
                for (var i = 0; i < AdapterCount; i++)
                    adapters.Add(new AdapterInformationEx(i, GetAdapterMonitor(i)));
                return adapters;
            }
        }

        /// <summary>IDirect3D9::GetAdapterMonitor.</summary>
        private IntPtr GetAdapterMonitor(int adapter)
        {
            return ((delegate* unmanaged[Stdcall]<IntPtr, uint, IntPtr>)Native.Slot(NativePointer, 15))(NativePointer, (uint)adapter);
        }
    }

    public class AdapterInformationEx
    {
        public AdapterInformationEx(int adapter, IntPtr monitor)
        {
            Adapter = adapter;
            Monitor = monitor;
        }

        /// <summary>The adapter ordinal.</summary>
        public int Adapter { get; }

        /// <summary>The HMONITOR the adapter drives.</summary>
        public IntPtr Monitor { get; }
    }
}
