/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its XAML, which is compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Mvvm;
using Scalable.Behaviors;
using Scalable.Converters;
using Scalable.Controls;
using Scalable.ViewModels;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAccessAreaSettingPage : ContentPage
    {
        
        public UserAccessAreaSettingPage()
        {
            // Builds the controls declared in the XAML, so fields named in that markup stay null
            // until this call returns.
            InitializeComponent();
        }
    }
}
