/*
 * Draws a weekly schedule as a bar chart, with one column per day and hours 0 to 24 running top to
 * bottom, and turns taps into PatternElement events. Assigning Items triggers UpdateSchedule,
 * which clears the single ScheduleBar3D series and adds one colored bar per element.
 * InitializeLayout, run once from the constructor, creates that series and hooks the chart's click
 * events. Taps on a bar go through Chart_ClickSeries. Taps on empty chart area go through
 * Chart_ClickBackground, which maps the tap to a day and hour.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Styles;
using Xamarin.Forms;
using Scalable.Resx;

#endregion

namespace Scalable.Controls
{
    public class SchedulePatternView : ChartView
    {
        /// <summary>
        /// Each new Items value clears the bars and redraws them all through UpdateSchedule.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items),
                                   typeof(IEnumerable<PatternElement>),
                                   typeof(SchedulePatternView),
                                   null,
                                   BindingMode.OneWay,
                                   propertyChanged: (bindable, oldValue, newValue) =>
                                   {
                                       var item = (SchedulePatternView)bindable;
                                       item.UpdateSchedule();
                                   });

        /// <summary>
        /// The chart's only series. It is created in InitializeLayout and shared by the click
        /// handlers and UpdateSchedule.
        /// </summary>
        private ScheduleBar3D bar;

        #region Constructor and Destructor

        public SchedulePatternView()
        {
            InitializeLayout();
        }

        #endregion

        #region Private Methods

        private void Chart_ClickBackground(object sender, MouseEventArgs e)
        {
            // Nothing is computed unless someone listens to PatternElementNotDetected, even though
            // this path can also raise PatternElementDetected.
            if (PatternElementNotDetected != null) {
                var screenValue = bar.ScreenPointToValuePoint(e.X, e.Y);
                // The limits match the axis ranges set in InitializeLayout, so taps on the margins
                // outside the grid are ignored.
                if (screenValue.X < -0.5 || 6.5 < screenValue.X ||
                    screenValue.Y < 0 || 24 < screenValue.Y) {
                    return;
                }

                // The day comes from rounding X to the nearest column, so X = 2.4 gives day 2. The
                // hour comes from rounding Y, and 24 is clamped to 23, so Y = 23.7 gives 23.
                int day = (int)Math.Round(screenValue.X, 0);
                double hour = Math.Round(screenValue.Y, 0);
                hour = hour == 24 ? 23 : hour;

                for (int i = 0; i < bar.XValues.Count; i++) {
                    if (bar.XValues.Value[i] == day) {
                        double end = bar.YValues[i];
                        double begin = bar.OffsetValues[i];
                        // A bar whose begin equals its end has no height. A tap that rounds to
                        // within one hour of it counts as a hit. With the bar at 8, a tap rounding
                        // to 8 matches because 7 < 8 < 9, but a tap rounding to 9 does not.
                        if (end == begin && begin - 1 < hour && hour < begin + 1) {
                            // The element snaps to the bar's own hour and is reported as detected,
                            // with begin and end both set to that hour.
                            hour = end;
                            PatternElementDetected?.Invoke(this, new PatternElement((DayOfSchedule)day, hour, hour, PatternRunMode.Keep));
                            return;
                        }
                    }
                }
                // No zero-height bar on that day was close enough, so the rounded day and hour are
                // reported as empty space.
                PatternElementNotDetected(this, new PatternElement((DayOfSchedule)day, hour, hour, PatternRunMode.Keep));
            }
        }

        private void Chart_ClickSeries(object sender, Series s, int valueIndex, MouseEventArgs e)
        {
            if (PatternElementDetected != null) {
                // The element takes the clicked bar's day and its YValues entry, which is used as
                // both begin and end time.
                int day = (int)bar.XValues[valueIndex];
                double hour = bar.YValues[valueIndex];
                var item = new PatternElement((DayOfSchedule)day, hour, hour, PatternRunMode.Keep);
                PatternElementDetected(this, item);
            }
        }
        #endregion

        #region Public Events

        public event EventHandler<PatternElement> PatternElementDetected;
        public event EventHandler<PatternElement> PatternElementNotDetected;

        #endregion

        #region Public Properties

        public IEnumerable<PatternElement> Items {
            get { return (IEnumerable<PatternElement>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        #endregion

        #region Private methods

        private void InitializeLayout()
        {
            Chart chart = Chart;

            chart.Title.Visible = false;
            chart.Legend.Visible = false;
            chart.Walls.Back.Gradient.Visible = false;

            chart.Walls.Visible = true;
            chart.Walls.Back.Visible = true;
            chart.Walls.Back.Transparent = false;
            chart.Walls.Back.Color = Color.FromRgb(235, 235, 235);

            chart.Panning.Allow = ScrollModes.None;
            chart.Zoom.Allow = false;

            // The left axis runs from 0 to 24 with no automatic scaling, and it is inverted, so
            // hour 0 sits at the top.
            var left = chart.Axes.Left;
            left.Automatic = false;
            left.Increment = 3;
            left.MinimumOffset = 0;
            left.MaximumOffset = 0;
            left.AxisPen.Visible = true;
            left.AxisPen.Width = Device.RuntimePlatform.Equals(Device.Android) ? 3 : 2;
            left.AxisPen.Color = Color.FromRgb(81, 81, 81);
            left.SetMinMax(0, 24);
            left.Inverted = true;

            left.MinorTicks.Visible = false;
            left.Grid.DrawEvery = 1;
            left.Grid.Style = DashStyle.Dash;
            left.Grid.UseStyling = true;
            left.Grid.DashPattern = new float[] { 1, 1 };

            var top = chart.Axes.Top;
            top.Automatic = false;
            top.Increment = 1;
            top.MinimumOffset = 1;
            top.MaximumOffset = 1;
            top.AxisPen.Width = Device.RuntimePlatform.Equals(Device.Android) ? 3 : 2;
            top.AxisPen.Color = Color.FromRgb(81, 81, 81);
            // The range -0.5 to 6.5 places day indexes 0 to 6 in the middle of equal columns. This
            // is the range Chart_ClickBackground checks against.
            top.SetMinMax(-0.5, 6.5);
            top.Grid.Centered = true;

            top.MinorTicks.Visible = false;
            top.Grid.DrawEvery = 1;
            top.Grid.Style = DashStyle.Dash;
            top.Grid.UseStyling = true;
            top.Grid.DashPattern = new float[] { 1, 1 };
            // Each label comes from a fixed reference date plus i days, formatted with the
            // localized short weekday pattern. Index i therefore lines up with a weekday.
            for (int i = (int)DayOfSchedule.Sunday; i < 7; i++) {
                var today = new DateTime(2006, 1, 1).AddDays(i);
                top.Labels.Items.Add(i, today.ToString(AppResources.ShortDayOfWeekFromat));
            }

            bar = new ScheduleBar3D();
            bar.HorizAxis = HorizontalAxis.Top;
            bar.Marks.Visible = false;
            bar.Brush.Color = Color.Black;
            bar.Pen.Color = Color.FromRgb(102, 102, 102);
            bar.BarWidthPercent = 90;

            chart.Series.Add(bar);
            chart.Aspect.View3D = false;
            chart.Panel.Color = Color.FromRgb(255, 255, 255);

            chart.ClickSeries += Chart_ClickSeries;
            chart.ClickBackground += Chart_ClickBackground;
        }

        private void UpdateSchedule()
        {
            // The series is cleared first, so a null Items leaves an empty chart rather than stale
            // bars.
            bar.Clear();
            if (Items == null) {
                return;
            }

            // The ToArray snapshot means Items is enumerated only once.
            var values = Items.ToArray();
            foreach (var item in values) {
                // Each element adds one bar: X is the day index, the bar spans from BeginTime to
                // EndTime, and its color comes from its mode.
                bar.Add((int)item.DayOfSchedule, item.BeginTime,
                        item.EndTime, GetColor(item.Mode));
            }
        }

        private static Color GetColor(PatternRunMode mode)
        {
            // Each known mode maps to a fixed color, and any other value falls back to gray.
            switch (mode) {
                case PatternRunMode.NoUse:
                    return Color.FromRgba(255, 255, 255, 255);
                case PatternRunMode.Keep:
                    return Color.FromRgb(202, 96, 76);
                case PatternRunMode.Fan:
                    return Color.FromRgb(71, 135, 180);
                case PatternRunMode.Heat:
                    return Color.FromRgb(82, 151, 69);
                case PatternRunMode.Cool:
                    return Color.FromRgb(47, 139, 136);
                default:
                    return Color.FromRgb(127, 127, 127);
            }
        }

        #endregion
    }
}
