/*
 * Builds the context actions for each list cell from its bound schedule item. The page-level
 * handler gets the cell as sender and adds a Delete action, wired to the page view model's delete
 * command, only for users allowed to edit schedules.
 */
using System;
using Xamarin.Forms;
using CommonServiceLocator;
using Scalable.ViewModels;

namespace Scalable.Views
{
    public partial class ScheduleSelectPage : ContentPage
    {
        public ScheduleSelectPage()
        {
            InitializeComponent();
        }
        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            if (BindingContext == null) return;
            ViewCell cell = (ViewCell)sender;
            ScheduleAssignableViewModel item = cell.BindingContext as ScheduleAssignableViewModel;
            if (item == null) return;
            // Clearing first keeps a cell that is bound again from gaining a second Delete item.
            cell.ContextActions.Clear();
            ScheduleSelectViewModel vm = (ScheduleSelectViewModel)(BindingContext);
            UserAccount user = ServiceLocator.Current.GetInstance<UserAccount>();
            if (user.AllowEditSchedule())
            {
                // Items with Id zero get no Delete action.
                if (item.Id != 0)
                {
                    cell.ContextActions.Add(new MenuItem { Text = Resx.AppResources.Delete, IsDestructive = true, Command = vm.PerformDelete, CommandParameter = item });
                }
            }
        }
    }
}
