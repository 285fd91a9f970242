/*
 * Code-behind for a content page whose layout is defined in XAML compiled at build time.
 */
using Scalable.Behaviors;
using Scalable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitialUserRegisterPage : ContentPage
    {
        public InitialUserRegisterPage()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
