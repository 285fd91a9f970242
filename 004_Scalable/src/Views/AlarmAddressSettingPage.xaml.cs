/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared content via
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class AlarmAddressSettingPage : ContentPage
    {
        public AlarmAddressSettingPage()
        {
            this.InitializeComponent();
        }
    }
}
