// Stand-in for FFImageLoading: the image service the app uses to preload bundled images.
using System;
using System.Threading.Tasks;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// Starts a load of an image bundled with the app, found by its file name.
        /// </summary>
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(resourceName);
    }
}

namespace FFImageLoading.Work
{
    /// <summary>
    /// One image load: what to load and the size to decode it to.
    /// </summary>
    public class TaskParameter
    {
        private readonly string _path;

        public TaskParameter(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The size to decode to; nothing is decoded where nothing draws.
        /// </summary>
        public TaskParameter DownSample(int width = 0, int height = 0) => this;

        /// <summary>
        /// Loads the image into the cache without showing it; bundled images need no download.
        /// </summary>
        public Task PreloadAsync() =>
            string.IsNullOrEmpty(_path) ? Task.FromException(new ArgumentException("No image to load.")) : Task.CompletedTask;
    }

    /// <summary>
    /// A change applied to an image's bitmap after decoding.
    /// </summary>
    public interface ITransformation
    {
    }

    /// <summary>
    /// Names and numbers are both accepted, since pages set the priority either way.
    /// </summary>
    [Xamarin.Forms.TypeConverter(typeof(LoadingPriorityConverter))]
    public enum LoadingPriority
    {
        Normal = 0,
        Highest = 10
    }

    public class LoadingPriorityConverter : Xamarin.Forms.TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            int.TryParse(value, out var number) ? (LoadingPriority)number : (LoadingPriority)Enum.Parse(typeof(LoadingPriority), value);
    }
}
