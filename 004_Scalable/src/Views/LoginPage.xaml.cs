/*
 * Login page code-behind: finishing the user field moves focus to the password field, and the back
 * button runs the view model's back command.
 */
using System.Reactive.Linq;

using Xamarin.Forms;
using CommonServiceLocator;
using Scalable.ViewModels;
using Scalable.Controls;

namespace Scalable.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            this.InitializeComponent();

            userEntry.Completed += (s, e) =>
            {
                passwordEntry.Focus();
            };
        }

        protected override bool OnBackButtonPressed()
        {
            var view = ServiceLocator.Current.GetInstance<LoginPage>();
            var viewModel = (LoginViewModel)view.BindingContext;
            viewModel.PerformBack.Execute();

            // Returning true marks the press handled, so Xamarin.Forms skips its default back
            // navigation.
            return true;
        }
    }
}
