using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;
using Scalable.ViewModels;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage, IGoBack
    {
        public ICommand BackCommand { get; set; }
        /// <summary>
        /// Named after BackCommand so XAML can bind it; no default is passed, so it starts null.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty =
                BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(SettingsPage));
    }
}
