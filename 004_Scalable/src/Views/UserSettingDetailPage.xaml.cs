/*
 * Code-behind for a content page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Unity;
using Scalable.Controls;

using Scalable.Services;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserSettingDetailPage : ContentPage
    {
        public UserSettingDetailPage()
        {
            // Builds the controls declared in the page's XAML; skipping it leaves the page empty.
            InitializeComponent();
        }
    }
}
