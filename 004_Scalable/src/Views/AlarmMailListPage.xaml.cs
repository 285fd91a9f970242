/*
 * Rebuilds a mail-address cell's context menu each time that cell's binding context changes. A
 * Delete item, bound to the page view model's PerformDelete with the cell's address as its
 * parameter, is added only when the current user account allows editing users.
 */
using CommonServiceLocator;
using Prism.Mvvm;
using Prism.Navigation;
using Scalable.Models;
using Scalable.Resx;
using Scalable.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmMailListPage : ContentPage
    {
        public AlarmMailListPage()
        {
            InitializeComponent();
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            // The page's view model is cast below, so nothing is done until it is set.
            if (BindingContext == null)
            {
                return;
            }

            var viewCell = (Controls.CommandBindableViewCell)sender;
            // A cell that is bound to null or to another type keeps its menu as it is.
            var mailAddress = viewCell.BindingContext as MailAddressViewModel;
            if (mailAddress == null)
            {
                return;
            }
            // This handler runs on every context change, so without clearing, Delete items would
            // pile up.
            viewCell.ContextActions.Clear();
            var viewModel = (AlarmMailListViewModel)BindingContext;
            var currentUser = ServiceLocator.Current.GetInstance<UserAccount>();
            if (currentUser.AllowEditUser())
            {
                viewCell.ContextActions.Add(new MenuItem
                {
                    Text = AppResources.Delete,
                    IsDestructive = true,
                    Command = viewModel.PerformDelete,
                    CommandParameter = mailAddress
                });
            }
        }
    }
}
