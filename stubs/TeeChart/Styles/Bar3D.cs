// Stand-in for TeeChart's Bar3D series: bars from an offset to a Y value at each X, each with its
// own colour; the values and colours are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Steema.TeeChart.Styles
{
    public class Bar3D : Series
    {
        protected int barSizePercent = 70;

        public int BarWidthPercent
        {
            get => barSizePercent;
            set => barSizePercent = value;
        }

        public MultiBars MultiBar { get; set; } = MultiBars.Side;

        /// <summary>
        /// Bar width in pixels, worked out by CalcBarBounds.
        /// </summary>
        public double IBarSize { get; set; }

        /// <summary>
        /// Bar series side by side on the chart, this one included.
        /// </summary>
        public int INumBars => Math.Max(1, Chart?.Series.FindAll(series => series is Bar3D).Count ?? 1);

        public ValueList OffsetValues { get; } = new ValueList();

        public List<Color> Colors { get; } = new List<Color>();

        public int Add(double x, double y, double offset, Color color)
        {
            XValues.Add(x);
            YValues.Add(y);
            OffsetValues.Add(offset);
            Colors.Add(color);
            return XValues.Count - 1;
        }

        public override void Clear()
        {
            base.Clear();
            OffsetValues.Clear();
            Colors.Clear();
        }

        /// <summary>
        /// The bar's rectangle in pixels: IBarSize wide, centred on its X, from its offset to its
        /// Y value.
        /// </summary>
        protected virtual Rectangle CalcBarBounds(int valueIndex)
        {
            var x = GetHorizAxis.CalcPosValue(XValues[valueIndex]);
            var from = GetVertAxis.CalcPosValue(OffsetValues[valueIndex]);
            var to = GetVertAxis.CalcPosValue(YValues[valueIndex]);
            return new Rectangle(x - IBarSize / 2, Math.Min(from, to), IBarSize, Math.Abs(to - from));
        }
    }
}
