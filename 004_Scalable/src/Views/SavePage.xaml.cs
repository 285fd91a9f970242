/*
 * Code-behind for a Xamarin.Forms page that loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
    public partial class SavePage : ContentPage
    {
        public SavePage()
        {
            // Builds the XAML content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
