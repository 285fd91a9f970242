/*
 * Backs a Xamarin.Forms page whose content is defined in XAML.
 */
namespace Scalable.Views {
    
    
    public partial class TemperatureRangePage : Xamarin.Forms.ContentPage {
        public TemperatureRangePage() {
            // Loads the XAML layout; named elements exist only after this.
            this.InitializeComponent();
        }
    }
}
