/*
 * Xamarin.Forms page whose constructor just loads the layout its XAML declares.
 */
using Scalable.Controls;
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class VentilationOnOffPage : ContentPage
    {
        public VentilationOnOffPage()
        {
            InitializeComponent();
        }
    }
}
