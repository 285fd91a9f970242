using Prism.Mvvm;
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class AlarmPage : ContentPage
    {
        public AlarmPage()
        {
            // Builds the page from its XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
