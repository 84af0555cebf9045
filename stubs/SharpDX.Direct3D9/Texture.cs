// Stand-in for the SharpDX.Direct3D9 package (not served): IDirect3DTexture9 from
// IDirect3DDevice9::CreateTexture (opening a shared texture when the handle is set), and its surfaces.
using System;
using System.Runtime.InteropServices;

namespace SharpDX.Direct3D9
{
    public unsafe class Texture : ComObject
    {
        public Texture(DeviceEx device, int width, int height, int levelCount, Usage usage, Format format,
            Pool pool, ref IntPtr sharedHandle)
            : base(Create(device, width, height, levelCount, usage, format, pool, ref sharedHandle))
        {
        }

        /// <summary>IDirect3DDevice9::CreateTexture. A non-zero handle opens the resource shared under it.</summary>
        private static IntPtr Create(DeviceEx device, int width, int height, int levelCount, Usage usage,
            Format format, Pool pool, ref IntPtr sharedHandle)
        {
            IntPtr texture;
            var handle = sharedHandle;
            var create = (delegate* unmanaged[Stdcall]<IntPtr, uint, uint, uint, int, int, int, IntPtr*, IntPtr*, int>)
                Native.Slot(device.NativePointer, 23);
            Marshal.ThrowExceptionForHR(create(device.NativePointer, (uint)width, (uint)height, (uint)levelCount,
                (int)usage, (int)format, (int)pool, &texture, &handle));
            sharedHandle = handle;
            return texture;
        }

        /// <summary>IDirect3DTexture9::GetSurfaceLevel.</summary>
        public Surface GetSurfaceLevel(int level)
        {
            IntPtr surface;
            var get = (delegate* unmanaged[Stdcall]<IntPtr, uint, IntPtr*, int>)Native.Slot(NativePointer, 18);
            Marshal.ThrowExceptionForHR(get(NativePointer, (uint)level, &surface));
            return new Surface(surface);
        }
    }

    /// <summary>IDirect3DSurface9; NativePointer is what a D3DImage takes as its back buffer.</summary>
    public class Surface : ComObject
    {
        public Surface(IntPtr nativePointer) : base(nativePointer)
        {
        }
    }
}
