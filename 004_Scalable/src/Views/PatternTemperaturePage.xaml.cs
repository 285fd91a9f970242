/*
 * Xamarin.Forms page code-behind; the constructor builds the UI from XAML through
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class PatternTemperaturePage : ContentPage
    {
        public PatternTemperaturePage()
        {
            InitializeComponent();
        }
    }
}
