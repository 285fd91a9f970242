/*
 * Xamarin.Forms page code-behind whose constructor just loads the layout defined in XAML.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class PatternSettingPage : ContentPage
    {
        public PatternSettingPage()
        {
            InitializeComponent();
        }
    }
}
