using System;
using System.Runtime.InteropServices;

namespace Intromat.DXExt
{
    /// <summary>
    /// Reaches the programmatic capture interface that a graphics debugger puts into dxgi.
    /// </summary>
    public static class DebugInterface
    {
        /// <summary>IID of IDXGraphicsAnalysis (DXProgrammableCapture.h).</summary>
        private static readonly Guid GraphicsAnalysisId = new("9f251514-9d4d-4902-9d60-18988ab7d4b5");

        [DllImport("dxgi.dll")]
        private static extern int DXGIGetDebugInterface1(int flags, ref Guid riid, out IntPtr debug);

        /// <summary>
        /// Returns null when no graphics debugger is attached or dxgi has no such entry point.
        /// </summary>
        public static GraphicsAnalysis? TryCreateGraphicsAnalysis()
        {
            try
            {
                var riid = GraphicsAnalysisId;
                if (DXGIGetDebugInterface1(0, ref riid, out var analysis) < 0 || analysis == IntPtr.Zero)
                    return null;
                return new GraphicsAnalysis(analysis);
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
        }
    }
}
