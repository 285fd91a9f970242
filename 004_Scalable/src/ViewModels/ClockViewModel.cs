/*
 * Lets the user set the controller clock within the bounds given by Clock, then saves it and
 * forces a fresh login. Date and time are bound separately and merged only when PerformSave runs.
 * After saving, the user is told the controller restarts, the account is logged out under a
 * loading indicator, and the app moves to the login page.
 */
using Prism.Navigation;
using Reactive.Bindings;
using System;
using System.Reactive.Linq;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class ClockViewModel : ViewModelBase
    {
        private INavigationService navigationService;
        private IFormsDialogService formsDialogService;

        public ClockViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,
            UserAccount account,
            Clock clock)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;

            MinimumDate = clock.MinimumDate;
            MaximumDate = clock.MaximumDate;

            CurrentDate = clock.Current;
            CurrentTime = clock.Current.TimeOfDay;
            PerformSave = new AsyncReactiveCommand();
            // Merges the date part of CurrentDate with the hours, minutes and seconds of
            // CurrentTime as local time; e.g. 9:30:15.500 on the picked day becomes that day at
            // 09:30:15, with the milliseconds dropped.
            PerformSave.Subscribe(async _ =>
            {
                // 時計保存
                var current = new DateTime(
                        CurrentDate.Year,
                        CurrentDate.Month,
                        CurrentDate.Day,
                        CurrentTime.Hours,
                        CurrentTime.Minutes,
                        CurrentTime.Seconds,
                        DateTimeKind.Local);
                await clock.Save(current);

                await formsDialogService.DisplayAlertAsync("", AppResources.ControllerRestartMessage, AppResources.OK);
                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
                {
                    await account.Logout();
                });
                // The leading slash makes this an absolute Prism navigation that replaces the
                // whole page stack with the login page.
                await navigationService.NavigateAsync("/LoginPage");
            });
        }

        public DateTime MinimumDate { get; }
        public DateTime MaximumDate { get; }

        public DateTime CurrentDate { get; set; }
        public TimeSpan CurrentTime { get; set; }

        public AsyncReactiveCommand PerformSave { get; }
    }
}
