/*
 * Xamarin.Forms page code-behind; its whole layout comes from the build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternReturnBackPage : ContentPage
    {
        public PatternReturnBackPage()
        {
            // Builds the XAML content; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
