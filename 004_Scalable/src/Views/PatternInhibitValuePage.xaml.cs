/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternInhibitValuePage : ContentPage
    {
        public PatternInhibitValuePage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
