/*
 * Holds a screen's pixel size and density factors and derives scale ratios against a fixed
 * reference screen of 375×667 dp and 750×1206 px. Every ratio uses the width from WidthPixels,
 * which depends on PageType: a Master pane counts as 40% and a Detail pane as 60% of the stored
 * width, and any other type uses the full width.
 */
using System;

namespace Scalable
{
    public class DensityResult
    {
        public PageType PageType { get; set; }

        private readonly int BaseDpWidth = 375;
        private readonly int BaseDpHeight = 667;
        private readonly int BasePixelsWidth = 750;
        private readonly int BasePixelsHeight = 1206;

        /// <summary>
        /// The raw width as passed in; it is read only through WidthPixels, which scales it by pane
        /// type.
        /// </summary>
        private int SetWidthPixels { get; }
        public double WidthPixels
        {
            get
            {
                switch (PageType)
                {
                    case PageType.Master:
                        return SetWidthPixels * 0.4;

                    case PageType.Detail:
                        return SetWidthPixels * 0.6;

                    default:
                        return SetWidthPixels;
                }
            }
        }
        public int HeightPixels { get; }

        public float Density { get; }

        public float DensityFont { get;}

        /// <summary>
        /// Converts pixels to dp by dividing by Density, then compares the result with the
        /// reference width; e.g. 1080 px at density 3 in a Detail pane gives 648 / 3 / 375 = 0.576.
        /// </summary>
        public double DpWidthRate =>
            WidthPixels / Density / BaseDpWidth;

        public double DpHeightRate =>
            HeightPixels / Density / BaseDpHeight;

        public double PixelWidthRate =>
            WidthPixels / (double)BasePixelsWidth;

        public double PixelHeightRate =>
            (double)HeightPixels / (double)BasePixelsHeight;

        /// <summary>
        /// The smaller of the two pixel ratios, so content scaled by it fits in both dimensions.
        /// </summary>
        public double PixcelRate =>
            Math.Min(PixelWidthRate, PixelHeightRate);

        /// <summary>
        /// Works like the dp rates but divides by DensityFont instead of Density, and returns the
        /// smaller of the width and height ratios.
        /// </summary>
        public double SpRate
        {
            get
            {
                var baseRate =
                    WidthPixels / DensityFont / BaseDpWidth;
                var targetRate =
                    HeightPixels / DensityFont / BaseDpHeight;

                return Math.Min(baseRate, targetRate);
            }
        }

        public DensityResult(int widthPixels, int heightPixels, float density, float densityFont)
        {
            SetWidthPixels = widthPixels;
            HeightPixels = heightPixels;
            Density = density;
            DensityFont = densityFont;
        }
    }
}
