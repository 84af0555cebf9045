// Stand-in for the Splat.Drawing package (not served): the platform-neutral bitmap that
// NodeNetwork's NodeViewModel.HeaderIcon carries, and ToNative, which hands back the WPF image.
using System.Windows.Media.Imaging;

namespace Splat
{
    /// <summary>
    /// A bitmap that can be shown by the platform.
    /// </summary>
    public interface IBitmap
    {
        /// <summary>The WPF image behind this bitmap.</summary>
        BitmapSource Source { get; }
    }

    public static class BitmapMixins
    {
        /// <summary>The platform (WPF) image of the bitmap.</summary>
        public static BitmapSource ToNative(this IBitmap bitmap) => bitmap.Source;
    }
}
