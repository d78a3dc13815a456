// Stand-in for FFImageLoading.Forms: the cached image view, drawn as a plain Xamarin.Forms Image.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Image with the loading options pages set; the options only tune decoding and caching.
    /// </summary>
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public bool BitmapOptimizations { get; set; }

        public double DownsampleWidth { get; set; }

        public double DownsampleHeight { get; set; }

        public int LoadingDelay { get; set; }

        public LoadingPriority LoadingPriority { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}

namespace FFImageLoading.Forms.Platform
{
    /// <summary>
    /// Platform set-up of the image view; nothing to set up where nothing draws.
    /// </summary>
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
