/*
 * Sizes TeeChart 3D bars as a share of one day's slot, with the axis treated as seven units, one
 * for each DayOfWeek value, before the base class computes the bounds.
 */
using System;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class ScheduleBar3D : Bar3D
    {
        private readonly double DayOfWeekCount = Enum.GetValues(typeof(DayOfWeek)).Length;

        protected override Rectangle CalcBarBounds(int valueIndex)
        {
            // Example: barSizePercent 70 and an axis size of 700 for seven values give fSize = 70;
            // two side-by-side bars get 35 each, which is raised to an even 36.
            double fSize = barSizePercent * 0.01 * NotMandatoryAxis.CalcSizeValue(DayOfWeekCount) / DayOfWeekCount;

            if (MultiBar == MultiBars.SelfStack)
                IBarSize = Utils.Round(fSize * 0.8);
            else
                IBarSize = Utils.Round(fSize / INumBars);

            if ((IBarSize % 2d) == 1d)
                ++IBarSize;

            if (
                !(Chart.Touch.Options.Equals(TouchOptions.Disabled)) && Chart.Touch.Style == TouchStyle.Zoom &&
                Chart.Aspect.ExtendAxes
            )
                IBarSize /= 3.0;

            return base.CalcBarBounds(valueIndex);
        }

        internal Axis NotMandatoryAxis => yMandatory ? GetHorizAxis : GetVertAxis;
    }
}
