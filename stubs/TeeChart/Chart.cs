// Stand-in for TeeChart's Chart and the parts of it Scalable sets: kept values, nothing drawn.
using System.Collections.Generic;
using Steema.TeeChart.Styles;
using Xamarin.Forms;

namespace Steema.TeeChart
{
    public delegate void SeriesEventHandler(object sender, Series s, int valueIndex, MouseEventArgs e);

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseEventArgs : System.EventArgs
    {
        public MouseEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }

    public class Chart
    {
        public Chart()
        {
            Axes = new Axes(this);
            Series = new SeriesCollection(this);
        }

        /// <summary>
        /// The drawing area in pixels, from the ChartView's size.
        /// </summary>
        public double Width { get; internal set; }

        public double Height { get; internal set; }

        public Title Title { get; } = new Title();

        public Legend Legend { get; } = new Legend();

        public Walls Walls { get; } = new Walls();

        public Panning Panning { get; } = new Panning();

        public Zoom Zoom { get; } = new Zoom();

        public Axes Axes { get; }

        public SeriesCollection Series { get; }

        public Aspect Aspect { get; } = new Aspect();

        public Panel Panel { get; } = new Panel();

        public Touch Touch { get; } = new Touch();

#pragma warning disable CS0067 // raised by no one: nothing is drawn to be touched
        public event SeriesEventHandler ClickSeries;

        public event MouseEventHandler ClickBackground;
#pragma warning restore CS0067
    }

    public class SeriesCollection : List<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        public new void Add(Series series)
        {
            series.Chart = chart;
            base.Add(series);
        }
    }

    public class Title
    {
        public bool Visible { get; set; } = true;
    }

    public class Legend
    {
        public bool Visible { get; set; } = true;
    }

    public class Gradient
    {
        public bool Visible { get; set; }
    }

    public class Wall
    {
        public bool Visible { get; set; } = true;

        public bool Transparent { get; set; }

        public Color Color { get; set; }

        public Gradient Gradient { get; } = new Gradient();
    }

    public class Walls
    {
        public bool Visible { get; set; } = true;

        public Wall Back { get; } = new Wall();
    }

    public enum ScrollModes
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public class Panning
    {
        public ScrollModes Allow { get; set; } = ScrollModes.Both;
    }

    public class Zoom
    {
        public bool Allow { get; set; } = true;
    }

    public class Aspect
    {
        public bool View3D { get; set; } = true;

        public bool ExtendAxes { get; set; }
    }

    public class Panel
    {
        public Color Color { get; set; }
    }

    public enum TouchOptions
    {
        Disabled,
        Enabled,
    }

    public enum TouchStyle
    {
        None,
        Zoom,
    }

    public class Touch
    {
        public TouchOptions Options { get; set; } = TouchOptions.Disabled;

        public TouchStyle Style { get; set; } = TouchStyle.None;
    }

    public class Pen
    {
        public bool Visible { get; set; } = true;

        public double Width { get; set; } = 1;

        public Color Color { get; set; }
    }

    public class ChartBrush
    {
        public Color Color { get; set; }
    }

    public static class Utils
    {
        /// <summary>
        /// Nearest whole number, halves away from zero.
        /// </summary>
        public static int Round(double value) => (int)System.Math.Round(value, System.MidpointRounding.AwayFromZero);
    }
}
