/*
 * Code-behind for a page whose whole layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;

namespace Scalable.Views
{
    public partial class PatternVentilationOnOffPage : ContentPage
    {
        public PatternVentilationOnOffPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
