/*
 * Backs the operation screen for the indoor unit selected in the shared UserTouch state. Whenever
 * touch's SelectedIndoor changes, the unit is wrapped in a fresh IndoorViewModel, and the title
 * follows that wrapper's FullName. The refresh, setting and schedule commands each call
 * CheckOperationSending first, which shows an alert and stops the command while touch reports an
 * operation in flight. Opening the settings page turns indoor selection off, and OnAppearing turns
 * it back on when this page shows again.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    public class OperationViewModel : ViewModelBase, IAppearingAware
    {
        private INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private UserTouch touch;
        private UserSetting userSetting;
        private UserAccount account;

        public OperationViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch, UserSetting userSetting, UserAccount account)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.touch = touch;
            this.userSetting = userSetting;
            this.account = account;

            // Each change builds a new IndoorViewModel and adds it to CompositeDisposable, so
            // earlier wrappers are released together with this view model rather than when they
            // are replaced.
            SelectedIndoor = touch.ObserveProperty(x => x.SelectedIndoor)
                .Choose(x => x)
                .Select(x => new IndoorViewModel(x, formsDialogService, userSetting, touch, account.IsAdministrator, true).AddTo(CompositeDisposable))
                .ToReactiveProperty<IndoorViewModel>()
                .AddTo(CompositeDisposable);

            PerformRefresh = new ReactiveCommand();
            PerformRefresh.Subscribe(async _ =>
            {
                if (CheckOperationSending())
                    return;

                // The refresh runs inside the indicator call, so the loading indicator stays up
                // until Refresh completes.
                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
                {
                    await SelectedIndoor.Value.Refresh();
                });
            });

            // Null selections are filtered out, so Title keeps the last full name instead of
            // clearing.
            Title = SelectedIndoor.Where(x => x != null)
                    .Select(indoor => indoor.FullName)
                    .ToReactiveProperty<string>()
                    .AddTo(CompositeDisposable);

            PerformSetting = new AsyncReactiveCommand();
            PerformSetting.Subscribe(async _ =>
            {
                if (CheckOperationSending())
                    return;

                // Selection stays off until OnAppearing sets it back on after the user returns to
                // this page.
                touch.IndoorsSelectable = false;
                await navigationService.NavigateAsync("OtherSettingPage");
            });

            PerformLock = new ReactiveCommand();
            // Locking skips the sending check, so it toggles even while an operation is in flight.
            PerformLock.Subscribe(_ => { touch.ToggleLocking(); });

            // The page name is chosen once, at construction, from the runtime platform.
            var schedulePage = Device.RuntimePlatform.Equals(Device.Android) ? "ScheduleSelectForAndroidPage" : "ScheduleSelectPage";
            PerformSchedule = new AsyncReactiveCommand();
            PerformSchedule.Subscribe(async _ =>
            {
                if (CheckOperationSending())
                    return;

                await navigationService.NavigateAsync(schedulePage);
            });
        }

        public ReactiveProperty<IndoorViewModel> SelectedIndoor { get; private set; }
        public ReactiveProperty<string> Title { get; private set; }
        public ReactiveProperty<bool> IsLocking { get; private set; }

        public AsyncReactiveCommand PerformSetting { get; private set; }
        public ReactiveCommand PerformRefresh { get; private set; }
        public ReactiveCommand PerformLock { get; private set; }
        public AsyncReactiveCommand PerformSchedule { get; private set; }

        public void OnAppearing()
        {
            touch.IndoorsSelectable = true;
        }

        /// <summary>
        /// Returns true while an operation is sending. The alert is queued to the main thread and
        /// not awaited, so the caller returns at once.
        /// </summary>
        private bool CheckOperationSending()
        {
            if (touch.IsOperationSending)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await formsDialogService.DisplayAlertAsync("", AppResources.ProcessingMessage, AppResources.OK);
                });
                return true;
            }
            return false;
        }
    }
}
