/*
 * Backs the controller screen: it shows the client and server software versions and the network
 * area, and offers software update and app reboot commands gated by the account's permissions. On
 * first appearance it checks for an update, but only if the account may update, and stores the
 * answer in CanUpdate. Update and Restart both ask the user to confirm and then call Software. On
 * failure they show an error alert. On success they log out and return to the login page, because
 * the controller restarts.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System.Threading.Tasks;

namespace Scalable.ViewModels
{
    public class ControllerViewModel : ViewModelBase, IFirstAppearingAware
    {
        private INavigationService navigationService;
        private IFormsDialogService formsDialogService;
        private UserAccount account;
        private Software software;

        public ControllerViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,
            UserAccount account,
            Software software)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.account = account;
            this.software = software;

            // PropertyChangedが発火しないので待てないのでObserveで更新した値を取る
            ClientVersion = software.ObserveProperty(x => x.ClientVersion)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            ServerVersion = software.ObserveProperty(x => x.ServerVersion)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            // Takes the account's area once at construction; later changes on the account are not
            // followed.
            NetworkArea = new ReactiveProperty<NetworkArea>(account.NetworkArea);

            // 更新ボタンコマンド
            var canUpdate = new ReactiveProperty<bool>(account.AllowSoftwareUpdate());
            // The command's enabled state is fixed from the permission at construction; whether an
            // update is actually available is checked inside Update through CanUpdate.
            PerformUpdate = canUpdate.ToAsyncReactiveCommand();
            PerformUpdate.Subscribe(async _ =>
            {
                await Update();
            });

            // アプリ再起動ボタンコマンド
            CanReboot = account.AllowReboot();
            var canReboot = new ReactiveProperty<bool>(account.AllowReboot());
            PerformReboot = canReboot.ToAsyncReactiveCommand()
                .AddTo(CompositeDisposable);
            PerformReboot.Subscribe(async _ =>
            {
                await Restart();
            });
        }

        public ReactiveProperty<string> ClientVersion { get; }
        public ReactiveProperty<string> ServerVersion { get; }

        public ReactiveProperty<NetworkArea> NetworkArea { get; }

        public AsyncReactiveCommand PerformUpdate { get; private set; }
        public AsyncReactiveCommand PerformReboot { get; private set; }

        bool canReboot = true;
        public bool CanReboot
        {
            get => canReboot;
            set => SetProperty(ref canReboot, value);
        }

        /// <summary>
        /// Starts true and is only narrowed in OnFirstAppearing, so until that check finishes the
        /// guard at the top of Update does not block.
        /// </summary>
        bool canUpdate = true;
        public bool CanUpdate
        {
            get => canUpdate;
            set => SetProperty(ref canUpdate, value);
        }

        /// <summary>
        /// Runs behind a loading indicator. Without update permission the server check is skipped
        /// and CanUpdate is cleared; otherwise CanUpdate takes Software.UpdateAvailable after
        /// CheckUpdating completes.
        /// </summary>
        public async void OnFirstAppearing()
        {
            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
            {
                if (!account.AllowSoftwareUpdate())
                {   // 権限の場合はスキップ

                    CanUpdate = false;
                }
                else
                {
                    // 更新チェック
                    await software.CheckUpdating();
                    CanUpdate = software.UpdateAvailable;
                }
            });
        }

        public async Task Update()
        {
            if (!CanUpdate) return;

            // 再起動確認
            if (!await formsDialogService.DisplayAlertAsync("", AppResources.UpdateMessage, AppResources.OK, AppResources.Cancel)) return;

            // The indicator callback returns no value, so the update outcome is carried out
            // through this captured local.
            bool result = false;
            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
            {
                result = await software.Update();
            });

            // On failure the user stays signed in on this screen; only a successful update leads
            // on to logout.
            if (!result)
            {
                await formsDialogService.DisplayAlertAsync(AppResources.Error, AppResources.ControllerUpdateError, AppResources.OK);
                return;
            }

            // 更新後再起動
            await formsDialogService.DisplayAlertAsync("", AppResources.ControllerRestartMessage, AppResources.OK);
            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
            {
                await account.Logout();
                // Here navigation runs inside the indicator callback, after logout, and resets the
                // stack to the login page.
                await navigationService.NavigateAsync("/LoginPage");
            });
        }

        public async Task Restart()
        {
            // 再起動確認
            if (!await formsDialogService.DisplayAlertAsync("", AppResources.RestartMessage, AppResources.OK, AppResources.Cancel)) return;

            // アプリ再起動
            bool rebootResult = await software.Reboot();
            // Reboot is awaited without an indicator; a false result shows the error and keeps the
            // session.
            if (!rebootResult)
            {
                await formsDialogService.DisplayAlertAsync(AppResources.Error, AppResources.RestartErrorMessage, AppResources.OK);
                return;
            }

            // ログアウト後ログイン画面へ
            await formsDialogService.DisplayAlertAsync("", AppResources.RestartAfterOneMinuteMessage, AppResources.OK);
            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
            {
                await account.Logout();
            });
            // Navigation comes after logout, so the login page is reached only once the session
            // has ended.
            await navigationService.NavigateAsync("/LoginPage");
        }
    }
}
