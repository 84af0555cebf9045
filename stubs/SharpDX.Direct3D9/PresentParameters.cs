// Stand-in for the SharpDX.Direct3D9 package (not served): D3DPRESENT_PARAMETERS in its native layout.
using System;
using System.Runtime.InteropServices;

namespace SharpDX.Direct3D9
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PresentParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public int BackBufferCount;
        public int MultiSampleType;
        public int MultiSampleQuality;
        public SwapEffect SwapEffect;
        public IntPtr DeviceWindowHandle;
        private int _windowed;
        public int EnableAutoDepthStencil;
        public Format AutoDepthStencilFormat;
        public int PresentFlags;
        public int FullScreenRefreshRateInHz;
        public PresentInterval PresentationInterval;

        /// <summary>The native BOOL is four bytes wide.</summary>
        public bool Windowed
        {
            get => _windowed != 0;
            set => _windowed = value ? 1 : 0;
        }
    }
}
