using Xamarin.Forms;

namespace Scalable.Views
{
    /// <summary>
    /// The weekly pattern list beside the chart on a tablet; PatternMasterPage wires its commands.
    /// </summary>
    public partial class PatternListPage : ContentPage
    {
        public PatternListPage()
        {
            InitializeComponent();
        }
    }
}
