// Stand-in for FFImageLoading.Transformations: rounds an image's corners.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Clips the image to corners of Radius; a large radius gives a circle.
    /// </summary>
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
    }
}
