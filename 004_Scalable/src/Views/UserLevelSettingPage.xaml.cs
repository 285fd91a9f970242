/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserLevelSettingPage : ContentPage
    {
        public UserLevelSettingPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
