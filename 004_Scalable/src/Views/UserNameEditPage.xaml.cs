/*
 * Xamarin.Forms page code-behind whose constructor builds the page's content from its companion
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    public partial class UserNameEditPage : ContentPage
    {
        public UserNameEditPage()
        {
            this.InitializeComponent();
        }
    }
}
