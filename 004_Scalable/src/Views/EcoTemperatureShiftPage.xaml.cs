/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML.
 */
namespace Scalable.Views
{
    public partial class EcoTemperatureShiftPage : Xamarin.Forms.ContentPage
    {
        public EcoTemperatureShiftPage()
        {
            // Builds the XAML-declared content; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
