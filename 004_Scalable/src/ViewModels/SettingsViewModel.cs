/*
 * Backs a settings screen. Temperature display, clock, operation mode and client version are
 * mirrored from model objects into bindable properties, and their subscriptions are disposed with
 * CompositeDisposable. The account decides which commands and buttons are enabled: the clock and
 * mode commands follow IsIntranet and IsEditable, while CanClockSetting and CanModeSetting are
 * separate flags set once. OnFirstAppearing loads the clock, outdoor option and software models
 * under a loading indicator, which is when the mirrored values fill in. Logout asks for
 * confirmation, logs the account out, deselects the indoor unit and navigates to the login page by
 * absolute path.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Services;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Xamarin.Forms;
using static Scalable.Resx.AppResources;

namespace Scalable.ViewModels
{
    public class SettingsViewModel : ViewModelBase, IFirstAppearingAware
    {
        /// <summary>
        /// Account name that is hidden from display; see the Username assignment in the
        /// constructor.
        /// </summary>
        private static readonly string SuperUsername = "LANTALIA";

        private INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserSetting userSetting;
        private readonly Clock clock;
        private readonly OutdoorOption outdoorOption;

        private UserAccount account;
        private UserInfoContainer userInfoContainer ;
        private Software software;
        /// <summary>
        /// Both default to true, but the constructor overwrites them from account permissions.
        /// </summary>
        private bool canClockSetting = true;
        private bool canModeSetting = true;
        private string username;
        private string clockSettingName;
        private AsyncReactiveCommand performUserSetting;
        private AsyncReactiveCommand performTemperatureSetting;
        private AsyncReactiveCommand performClockSetting;
        private AsyncReactiveCommand performVersion;
        private AsyncReactiveCommand performAlarm;
        private AsyncReactiveCommand performModeSetting ;
        private AsyncReactiveCommand performBack ;
        private AsyncReactiveCommand performLogout ;
        private AsyncReactiveCommand performHelp;

        /// <summary>
        /// 温度
        /// </summary>
        public ReactiveProperty<string> Temperature { get; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string Username { get => username; set => SetProperty(ref username, value); }

        /// <summary>
        /// クロック設定タイトル
        /// </summary>
        public string ClockSettingName { get => clockSettingName; set => SetProperty(ref clockSettingName, value); }

        /// <summary>
        /// クロック
        /// </summary>
        public ReadOnlyReactiveProperty<DateTime> Clock { get; }

        /// <summary>
        /// クロックボタン利用可能
        /// </summary>
        public bool CanClockSetting { get => canClockSetting; set => SetProperty(ref canClockSetting, value); }

        /// <summary>
        /// 運転モード
        /// </summary>
        public ReadOnlyReactiveProperty<ModeSetting> ModeSetting { get; }

        /// <summary>
        /// 運転モードボタンを利用可能
        /// </summary>
        public bool CanModeSetting { get => canModeSetting; set => SetProperty(ref canModeSetting, value); }

        /// <summary>
        /// クライアントバージョン
        /// </summary>
        public ReactiveProperty<string> ClientVersion { get; }

        /// <summary>
        /// 編集可能か
        /// </summary>
        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 屋内LANか
        /// </summary>
        public ReactiveProperty<bool> IsIntranet { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// ユーザー設定コマンド
        /// </summary>
        public AsyncReactiveCommand PerformUserSetting { get => performUserSetting; set => SetProperty(ref performUserSetting, value); }

        /// <summary>
        /// 温度設定コマンド
        /// </summary>
        public AsyncReactiveCommand PerformTemperatureSetting { get => performTemperatureSetting; set => SetProperty(ref performTemperatureSetting, value); }

        /// <summary>
        /// クロック設定コマンド
        /// </summary>
        public AsyncReactiveCommand PerformClockSetting { get => performClockSetting; set => SetProperty(ref performClockSetting, value); }

        /// <summary>
        /// バージョンコマンド
        /// </summary>
        public AsyncReactiveCommand PerformVersion { get => performVersion; set => SetProperty(ref performVersion, value); }

        /// <summary>
        /// アラーム設定コマンド
        /// </summary>
        public AsyncReactiveCommand PerformAlarm { get => performAlarm; set => SetProperty(ref performAlarm, value); }

        /// <summary>
        /// 運転モード設定コマンド
        /// </summary>
        public AsyncReactiveCommand PerformModeSetting { get => performModeSetting; set => SetProperty(ref performModeSetting, value); }

        /// <summary>
        /// 戻すコマンド
        /// </summary>
        public AsyncReactiveCommand PerformBack { get => performBack; set => SetProperty(ref performBack, value); }

        /// <summary>
        /// ログアウトするコマンド
        /// </summary>
        public AsyncReactiveCommand PerformLogout { get => performLogout; set => SetProperty(ref performLogout, value); }

        /// <summary>
        /// ヘルプコマンド
        /// </summary>
        public AsyncReactiveCommand PerformHelp { get => performHelp; set => SetProperty(ref performHelp, value); }

        public SettingsViewModel(INavigationService navigationService,
            IFormsDialogService formsDialogService,
            UserAccount account,
            UserSetting userSetting,
            UserTouch touch,
            UserInfoContainer userInfoContainer,
            Clock clock,
            Alarm alarm,
            OutdoorOption outdoorOption,
            Software software)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.userSetting = userSetting;
            this.userInfoContainer = userInfoContainer;
            this.clock = clock;
            this.outdoorOption = outdoorOption;
            this.account = account;
            this.software = software;

            // An account whose name equals SuperUsername shows an empty Username; any other
            // account shows its own name.
            this.Username = account.Name.Equals(SuperUsername) ? string.Empty : account.Name;

            // The lambda ignores the emitted value and re-reads userSetting.TemperatureDisplay.
            // The text is pitch.ToString() followed by the Celsius or Fahrenheit unit resource,
            // chosen by IsCelcius.
            this.Temperature = userSetting
                .ObserveProperty(x => x.TemperatureDisplay)
                .Select(d =>
                {
                    var pitch = userSetting.TemperatureDisplay.ToPitch();
                    var unit = userSetting.TemperatureDisplay.IsCelcius() ? UnitCelsius : UnitFahrenheit;
                    return pitch.ToString() + unit;
                })
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            // Intranet accounts get the clock setting title; every other network area shows the
            // cloud title.
            this.ClockSettingName = account.NetworkArea.Equals(NetworkArea.Intranet) ? SettingClock : Cloud;
            // Follows clock.Current; it holds the type's default DateTime until a value is raised,
            // such as after clock.Load in OnFirstAppearing.
            this.Clock = clock
                .ObserveProperty(x => x.Current)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Shows ModeSetting.Normal until outdoorOption reports a mode.
            this.ModeSetting = outdoorOption
                .ObserveProperty(x => x.ModeSetting)
                .ToReadOnlyReactiveProperty(Scalable.ModeSetting.Normal)
                .AddTo(CompositeDisposable);

            // Empty until software provides a version, typically after software.Load.
            this.ClientVersion = software
                .ObserveProperty(x => x.ClientVersion)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            // Any platform other than "Android" uses the plain user setting page.
            var userSettingPage = Device.RuntimePlatform.Equals("Android") ? "UserSettingForAndroidPage" : "UserSettingPage";
            this.PerformUserSetting = new AsyncReactiveCommand();
            this.PerformUserSetting.Subscribe(async _ =>
            {
                // Clears the user info first, so the user setting page opens without a previously
                // held user.
                userInfoContainer.ClearUser();
                // A relative page name, so the page is pushed onto the current navigation stack.
                await this.navigationService.NavigateAsync(userSettingPage);
            });

            this.PerformTemperatureSetting = new AsyncReactiveCommand();
            this.PerformTemperatureSetting.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("TemperaturePage");
            });

            // IsIntranet gates the clock command through CanExecute. CanClockSetting and
            // CanModeSetting are only bindable flags, set once here from their own permission
            // checks and not tied to any command.
            this.IsIntranet.Value = account.AllowEditClock();
            this.CanClockSetting = account.AllowChangeAlarm();
            this.CanModeSetting = account.AllowEditSchedule();
            // The command is enabled only while IsIntranet is true, and it disables itself while
            // its handler runs, which blocks double taps.
            this.PerformClockSetting = this.IsIntranet.ToAsyncReactiveCommand();
            this.PerformClockSetting.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("ClockPage");
            });

            this.PerformVersion = new AsyncReactiveCommand();
            this.PerformVersion.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("VersionPage");
            });

            this.PerformAlarm = new AsyncReactiveCommand();
            this.PerformAlarm.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("AlarmPage");
            });

            // Uses the same permission as CanModeSetting, so both follow AllowEditSchedule.
            this.IsEditable.Value = account.AllowEditSchedule();
            // Enabled only while IsEditable is true.
            this.PerformModeSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformModeSetting.Subscribe(async _ =>
            {
                await this.navigationService.NavigateAsync("ModeSettingPage");
            });

            this.PerformHelp = new AsyncReactiveCommand();
            this.PerformHelp.Subscribe(async _ =>
            {
                // Shown with an empty title; choosing No returns without opening anything.
                var confirm = await this.formsDialogService.DisplayAlertAsync("", ConfirmWebAccess, Yes, No);
                if (!confirm)
                {
                    return;
                }

                // Opens the information URL outside the app only after the user chose Yes.
                Device.OpenUri(new Uri(InfomationUrl));
            });

            this.PerformLogout = new AsyncReactiveCommand();
            this.PerformLogout.Subscribe(async () =>
            {
                // Choosing No leaves the session untouched and stays on this page.
                var confirm = await this.formsDialogService.DisplayAlertAsync(Confirm, ConfirmationOfLogoutMessage, Yes, No);
                if (!confirm)
                {
                    return;
                }

                // Logout and deselecting the indoor unit both run while the loading indicator is
                // shown, and this call is awaited before navigation starts.
                await this.formsDialogService.DisplayIndicatorAsync(LoadingMessage, async () =>
                {
                    await account.Logout();
                    touch.DeselectIndoor();
                });

                // The leading slash makes the navigation absolute, which replaces the navigation
                // stack with the login page so the user cannot go back into settings.
                await this.navigationService.NavigateAsync("/LoginPage");
            });
        }

        public async void OnFirstAppearing()
        {
            // Clears the user info, then loads the clock, outdoor option and software one after
            // another under a single indicator; the mirrored properties update as each load
            // changes its model.
            await this.formsDialogService.DisplayIndicatorAsync(LoadingMessage, async () =>
            {
                userInfoContainer.ClearUser();
                await clock.Load();
                await outdoorOption.Load();
                await software.Load();
            });
        }
    }
}
