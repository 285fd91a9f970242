/*
 * Builds each user cell's context menu whenever that cell is bound: a destructive Delete item,
 * wired to the page view model's delete command, appears only if the signed-in account may edit
 * users.
 */
using System;
using CommonServiceLocator;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;
using Scalable.ViewModels;
using Scalable.Resx;

namespace Scalable.Views
{
	public partial class UserSettingPage : ContentPage
	{
		public UserSettingPage()
		{
			InitializeComponent();
		}

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();

            if (BindingContext == null)
                return;

            var viewCell = (CommandBindableViewCell)sender;
            var user = viewCell.BindingContext as UserViewModel;
            if (user == null)
                return;

            // Clearing first keeps repeated rebinding from stacking duplicate Delete items.
            viewCell.ContextActions.Clear();
            var vm = (UserSettingViewModel)this.BindingContext;
            var account = ServiceLocator.Current.GetInstance<UserAccount>();
            // The signed-in user's own row never gets a Delete action.
            if (account.AllowEditUser() && account.Name != user.Username.Value)
            {
                viewCell.ContextActions.Add(new MenuItem { Text = AppResources.Delete, IsDestructive = true, Command = vm.PerformDelete, CommandParameter = user });
            }
        }		
	}
}        
