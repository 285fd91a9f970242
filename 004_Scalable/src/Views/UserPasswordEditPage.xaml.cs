/*
 * A Xamarin.Forms content page whose contents come entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPasswordEditPage : ContentPage
    {
        public UserPasswordEditPage()
        {
            // Builds the XAML-declared controls; without this call the page stays blank.
            InitializeComponent();
        }
    }
}
