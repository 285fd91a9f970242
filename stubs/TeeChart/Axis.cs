// Stand-in for TeeChart's axes: the range an axis spans and where a value falls on the chart's
// size (no margins or offsets applied, since nothing is drawn).
using System.Collections.Generic;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart
{
    public class Axes
    {
        internal Axes(Chart chart)
        {
            Left = new Axis(chart, false);
            Top = new Axis(chart, true);
            Bottom = new Axis(chart, true);
        }

        public Axis Left { get; }

        public Axis Top { get; }

        public Axis Bottom { get; }
    }

    public class Axis
    {
        private readonly Chart chart;
        private readonly bool horizontal;

        internal Axis(Chart chart, bool horizontal)
        {
            this.chart = chart;
            this.horizontal = horizontal;
        }

        public bool Automatic { get; set; } = true;

        public double Increment { get; set; }

        public int MinimumOffset { get; set; }

        public int MaximumOffset { get; set; }

        public bool Inverted { get; set; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public Pen AxisPen { get; } = new Pen();

        public AxisTicks MinorTicks { get; } = new AxisTicks();

        public Grid Grid { get; } = new Grid();

        public AxisLabels Labels { get; } = new AxisLabels();

        private double Size => horizontal ? chart.Width : chart.Height;

        public void SetMinMax(double min, double max)
        {
            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// Pixels that a span of value takes on the axis.
        /// </summary>
        public double CalcSizeValue(double value) => Maximum == Minimum ? 0 : value * Size / (Maximum - Minimum);

        /// <summary>
        /// Pixel position of value; a horizontal axis runs right, a vertical one down when
        /// inverted, up otherwise.
        /// </summary>
        public double CalcPosValue(double value)
        {
            var offset = CalcSizeValue(value - Minimum);
            return horizontal != Inverted ? offset : Size - offset;
        }

        /// <summary>
        /// Value at pixel position, the inverse of CalcPosValue.
        /// </summary>
        public double CalcPosPoint(double position)
        {
            var offset = horizontal != Inverted ? position : Size - position;
            return Size == 0 ? Minimum : Minimum + offset * (Maximum - Minimum) / Size;
        }
    }

    public class AxisTicks
    {
        public bool Visible { get; set; } = true;
    }

    public class Grid
    {
        public bool Visible { get; set; } = true;

        public int DrawEvery { get; set; } = 1;

        public DashStyle Style { get; set; } = DashStyle.Solid;

        public bool UseStyling { get; set; }

        public float[] DashPattern { get; set; }

        public bool Centered { get; set; }
    }

    public class AxisLabels
    {
        public AxisLabelsItems Items { get; } = new AxisLabelsItems();
    }

    public class AxisLabelItem
    {
        public AxisLabelItem(double value, string text)
        {
            Value = value;
            Text = text;
        }

        public double Value { get; }

        public string Text { get; }
    }

    /// <summary>
    /// Labels at chosen values in place of the automatic ones.
    /// </summary>
    public class AxisLabelsItems : List<AxisLabelItem>
    {
        public AxisLabelItem Add(double value, string text)
        {
            var item = new AxisLabelItem(value, text);
            Add(item);
            return item;
        }
    }
}
