/*
 * Builds this page's secondary toolbar menu from the signed-in account's access level and rebuilds
 * it whenever that level changes. The constructor loads the XAML, takes the view model from the
 * binding context and resolves the account from the service locator. It then subscribes to the
 * account's level, and each new level clears the menu and adds items bound to the view model's
 * commands.
 */
using System;
using Scalable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Scalable.Services;
using CommonServiceLocator;
using System.Reactive.Linq;
using Reactive.Bindings.Extensions;
using Reactive.Bindings;

namespace Scalable.Views
{
    public partial class OperationPage : ContentPage, ISecondaryExpandable
    {
        public OperationPage()
        {
            InitializeComponent();

            // The cast needs the XAML-loaded binding context to be an OperationViewModel, or it
            // throws.
            var opsViewModel = (OperationViewModel)BindingContext;

            var account = ServiceLocator.Current.GetInstance<UserAccount>();
            // The true argument pushes the current level at once, so the menu is built during
            // construction and not only on a later change.
            account.Level.ObserveProperty(x => x.Value, true).ToReactiveProperty().Subscribe(
                level =>
                {
                    // Clearing first keeps a level change from adding a second copy of every item.
                    ToolbarItems.Clear();
                    // Setting is added first for every level.
                    ToolbarItems.Add(new ToolbarItem()
                    {
                        Text = "Setting",
                        IconImageSource = "Setting_ic.png",
                        Order = ToolbarItemOrder.Secondary,
                        Command = opsViewModel.PerformSetting
                    });
                    // Only Administrators get Locking, placed second. Other levels see Setting, Schedule,
                    // Refresh, since the menu shows items in the order they are added.
                    if(level.Equals(AccessLevel.Administrators))
                    {
                        ToolbarItems.Add(new ToolbarItem()
                        {
                            Text = "Locking",
                            IconImageSource = "LockMode_ic.png",
                            Order = ToolbarItemOrder.Secondary,
                            Command = opsViewModel.PerformLock
                        });
                    }
                    ToolbarItems.Add(new ToolbarItem()
                    {
                        Text = "Schedule",
                        IconImageSource = "Schedule_ic.png",
                        Order = ToolbarItemOrder.Secondary,
                        Command = opsViewModel.PerformSchedule
                    });
                    ToolbarItems.Add(new ToolbarItem()
                    {
                        Text = "Refresh",
                        IconImageSource = "Refresh_ic.png",
                        Order = ToolbarItemOrder.Secondary,
                        Command = opsViewModel.PerformRefresh
                    });
                });
        }
    }
}
