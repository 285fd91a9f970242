/*
 * Drives a master menu whose commands each navigate to a page wrapped in a new NavigationPage. Two
 * captured local flags form the only state, shared by every command. showUserSetting blocks the
 * user-setting command while that page is current. isFirstNavigation makes whichever menu command
 * runs first issue its navigation a second time, then clears it for all of them. The user-setting
 * command also clears the stored user info before navigating. Every other command, and back,
 * re-enables the user-setting command.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    public class SettingsMasterViewModel : ViewModelBase
    {
        private INavigationService navigationService;

        public SettingsMasterViewModel(INavigationService navigationService , UserInfoContainer userInfoContainer)
        {
            this.navigationService = navigationService;

            // Starts true, so PerformUserSetting does nothing until another menu command or back
            // has run and cleared it.
            bool showUserSetting = true;

            // Any platform other than "Android" uses the plain user setting page.
            string userSettingPage = Device.RuntimePlatform.Equals("Android") ? "UserSettingForAndroidPage" : "UserSettingPage";

            // Captured by every command lambda, so one flag covers the whole menu rather than each
            // page.
            bool isFirstNavigation = true;

            this.PerformUserSetting = new AsyncReactiveCommand();
            this.PerformUserSetting.Subscribe(async _ =>
            {
                // Example: Temperature sets the flag false; User then navigates and sets it true;
                // a second User tap returns here without navigating.
                if (showUserSetting) { return; }

                // Clears the user info before the page opens, so the user setting page starts
                // without a previously held user.
                userInfoContainer.ClearUser();

                await this.navigationService.NavigateAsync($"NavigationPage/{userSettingPage}");

                // Only the very first menu navigation of this view model repeats its NavigateAsync
                // call; later calls skip this block.
                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync($"NavigationPage/{userSettingPage}");
                    isFirstNavigation = false;
                }

                // Set only after both navigations complete, so a tap made while they are still
                // running is not blocked by this check.
                showUserSetting = true;
            });

            this.PerformTemperatureSetting = new AsyncReactiveCommand();
            this.PerformTemperatureSetting.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("NavigationPage/TemperaturePage");

                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync("NavigationPage/TemperaturePage");
                    isFirstNavigation = false;
                }
                showUserSetting = false;
            });

            this.PerformClockSetting = new AsyncReactiveCommand();
            this.PerformClockSetting.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("NavigationPage/ClockPage");

                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync("NavigationPage/ClockPage");
                    isFirstNavigation = false;
                }
                showUserSetting = false;
            });

            this.PerformVersion = new AsyncReactiveCommand();
            this.PerformVersion.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("NavigationPage/VersionPage");

                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync("NavigationPage/VersionPage");
                    isFirstNavigation = false;
                }
                showUserSetting = false;
            });

            this.PerformAlarm = new AsyncReactiveCommand();
            this.PerformAlarm.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("NavigationPage/AlarmPage");

                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync("NavigationPage/AlarmPage");
                    isFirstNavigation = false;
                }
                showUserSetting = false;
            });

            this.PerformOperationMode = new AsyncReactiveCommand();
            this.PerformOperationMode.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("NavigationPage/ModeSettingPage");

                if (isFirstNavigation)
                {
                    await this.navigationService.NavigateAsync("NavigationPage/ModeSettingPage");
                    isFirstNavigation = false;
                }
                showUserSetting = false;
            });

            this.PerformBack = new AsyncReactiveCommand();
            this.PerformBack.Subscribe(async () =>
            {
                // Pops a modal page rather than a page in a navigation stack, then re-enables the
                // user-setting command.
                await navigationService.GoBackAsync(useModalNavigation: true);
                showUserSetting = false;
            });
        }

        /// <summary>
        /// Each command is created once in the constructor and never replaced, so bindings see a
        /// single instance.
        /// </summary>
        public AsyncReactiveCommand PerformUserSetting { get; }

        public AsyncReactiveCommand PerformTemperatureSetting { get; }

        public AsyncReactiveCommand PerformClockSetting { get; }

        public AsyncReactiveCommand PerformVersion { get; }

        public AsyncReactiveCommand PerformAlarm { get; }

        public AsyncReactiveCommand PerformOperationMode { get; }

        public AsyncReactiveCommand PerformBack { get; }
    }
}
