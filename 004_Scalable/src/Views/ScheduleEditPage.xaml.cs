/*
 * A Xamarin.Forms page with build-time-compiled XAML whose constructor only loads its markup
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleEditPage : ContentPage
    {
        public ScheduleEditPage()
        {
            // Creates the XAML-defined elements, so code touching them must come after this call.
            InitializeComponent();
        }
    }
}
