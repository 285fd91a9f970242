using Xamarin.Forms;

namespace Scalable.Views
{
    /// <summary>
    /// A schedule's weekly patterns on a phone: a list by day, or the chart, switched from the
    /// toolbar.
    /// </summary>
    public partial class PatternViewForPhonePage : ContentPage
    {
        public PatternViewForPhonePage()
        {
            InitializeComponent();
        }
    }
}
