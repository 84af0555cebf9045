// Stand-in for the SharpDX.Direct3D9 package (not served): the d3d9.h enumeration values the program
// passes.
using System;

namespace SharpDX.Direct3D9
{
    /// <summary>D3DDEVTYPE.</summary>
    public enum DeviceType
    {
        Hardware = 1
    }

    /// <summary>D3DCREATE_* behaviour flags.</summary>
    [Flags]
    public enum CreateFlags
    {
        FpuPreserve = 0x2,
        Multithreaded = 0x4,
        HardwareVertexProcessing = 0x40
    }

    /// <summary>D3DSWAPEFFECT.</summary>
    public enum SwapEffect
    {
        Discard = 1
    }

    /// <summary>D3DPRESENT_INTERVAL_*.</summary>
    public enum PresentInterval
    {
        Default = 0
    }

    /// <summary>D3DUSAGE_* flags.</summary>
    [Flags]
    public enum Usage
    {
        RenderTarget = 1
    }

    /// <summary>D3DFORMAT.</summary>
    public enum Format
    {
        A8R8G8B8 = 21
    }

    /// <summary>D3DPOOL.</summary>
    public enum Pool
    {
        Default = 0
    }
}
