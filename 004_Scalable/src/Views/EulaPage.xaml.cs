/*
 * Code-behind for a Xamarin.Forms page whose content is loaded from XAML.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class EulaPage : ContentPage
    {
        public EulaPage()
        {
            // Builds the XAML-declared controls, so this must run before they're used.
            InitializeComponent();
        }
    }
}
