/*
 * A Xamarin.Forms page that consumes hardware back presses, so the back button cannot leave it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Ioc;

namespace Scalable.Views
{
    public partial class PrivacyProtectionPage : ContentPage
    {
        public PrivacyProtectionPage()
        {
            InitializeComponent();
        }


        protected override bool OnBackButtonPressed()
        {
			// Returning true marks the press as handled, which cancels the default back
			// navigation.
			return true;

        }
    }
}
