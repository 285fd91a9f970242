// Stand-in for TeeChart's series: the values added are kept (X, Y and, for bars, an offset) and
// can be read back; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Steema.TeeChart.Styles
{
    public enum HorizontalAxis
    {
        Bottom,
        Top,
    }

    public enum MultiBars
    {
        None,
        Side,
        SelfStack,
    }

    public class SeriesMarks
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// Values in the order added; Value is the storage, of which the first Count are in use.
    /// </summary>
    public class ValueList
    {
        public double[] Value { get; private set; } = new double[0];

        public int Count { get; private set; }

        public double this[int index] => Value[index];

        internal void Add(double value)
        {
            if (Count == Value.Length)
            {
                var grown = Value;
                Array.Resize(ref grown, Math.Max(8, Count * 2));
                Value = grown;
            }
            Value[Count++] = value;
        }

        internal void Clear()
        {
            Count = 0;
        }
    }

    public class Series
    {
        protected bool yMandatory = true;

        public Chart Chart { get; internal set; }

        public HorizontalAxis HorizAxis { get; set; } = HorizontalAxis.Bottom;

        public SeriesMarks Marks { get; } = new SeriesMarks();

        public ChartBrush Brush { get; } = new ChartBrush();

        public Pen Pen { get; } = new Pen();

        public ValueList XValues { get; } = new ValueList();

        public ValueList YValues { get; } = new ValueList();

        public Axis GetHorizAxis => HorizAxis == HorizontalAxis.Top ? Chart.Axes.Top : Chart.Axes.Bottom;

        public Axis GetVertAxis => Chart.Axes.Left;

        public virtual void Clear()
        {
            XValues.Clear();
            YValues.Clear();
        }

        /// <summary>
        /// The axis values at a pixel position on the chart.
        /// </summary>
        public Point ScreenPointToValuePoint(double x, double y)
            => new Point(GetHorizAxis.CalcPosPoint(x), GetVertAxis.CalcPosPoint(y));
    }
}
