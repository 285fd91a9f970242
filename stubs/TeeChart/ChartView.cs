// Stand-in for TeeChart's ChartView: a Xamarin.Forms View holding a Chart; the size it is given
// is the size the chart's axes measure on.
using Xamarin.Forms;

namespace Steema.TeeChart
{
    public class ChartView : View
    {
        public Chart Chart { get; } = new Chart();

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Chart.Width = width;
            Chart.Height = height;
        }
    }
}
