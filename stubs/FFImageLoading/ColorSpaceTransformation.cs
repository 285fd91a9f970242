// Stand-in for FFImageLoading's colour-matrix transformation and its grayscale matrix; the matrix
// is kept, no image is changed.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class ColorSpaceTransformation : ITransformation
    {
        public ColorSpaceTransformation(float[][] rgbawMatrix)
        {
            RGBAWMatrix = rgbawMatrix;
        }

        /// <summary>
        /// Rows R, G, B, A and W (the constant term); each output channel is a column.
        /// </summary>
        public float[][] RGBAWMatrix { get; }
    }

    public static class FFColorMatrix
    {
        /// <summary>
        /// Luminance weights 0.3 R + 0.59 G + 0.11 B into each of R, G and B; alpha kept.
        /// </summary>
        public static float[][] GrayscaleColorMatrix => new[]
        {
            new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
            new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
            new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
            new[] { 0f, 0f, 0f, 1f, 0f },
            new[] { 0f, 0f, 0f, 0f, 1f },
        };
    }
}
