/*
 * Holds one colour as four public float channels, set by the constructor and writable afterwards.
 */
namespace DRALETO.DTO.Core {
    public class RgbaValues
    {
        public float red;
        public float blue;
        public float green;
        public float alpha;

        /// <summary>
        /// The arguments go red, blue, green, alpha, so passing them in RGB order swaps green and
        /// blue.
        /// </summary>
        public RgbaValues(float red, float blue, float green, float alpha)
        {
            this.red = red;
            this.blue = blue;
            this.green = green;
            this.alpha = alpha;
        }
    }
}
