/*
 * A Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControllerPage : ContentPage
    {
        public ControllerPage()
        {
            // Builds the XAML-declared controls; any later code touching them must follow this.
            InitializeComponent();
        }
    }
}
