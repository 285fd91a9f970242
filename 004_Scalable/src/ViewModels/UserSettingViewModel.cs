/*
 * Lists the stored users for a settings page and routes add, edit and delete through the selection
 * state kept on touch. Users mirrors userInfoContainer.Users as UserViewModels, and its count
 * against MaxUserCount together with edit rights enables adding. Add and edit set the selection on
 * touch first, then open the detail page, whose view model follows that selection. OnAppearing
 * reloads users only when the container reports that an update is required.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class UserSettingViewModel : ViewModelBase, IAppearingAware
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;

        private UserSetting userSetting;
        private UserTouch touch;
        private UserInfoContainer userInfoContainer;
        private UserAccount account;

        public ReactiveProperty<bool> CanAdd { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> LessThanMaxCount { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Example: with 31 users LessThanMaxCount is true; the 32nd user makes it false and
        /// disables PerformAdd until one is deleted.
        /// </summary>
        readonly int MaxUserCount = 32;
        public UserSettingViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,

            UserSetting userSetting,
            UserTouch touch,
            UserInfoContainer userInfoContainer,
            UserAccount account)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;

            this.userSetting = userSetting;
            this.touch = touch;
            this.userInfoContainer = userInfoContainer;
            this.account = account;
            

            // ImmediateScheduler applies container changes on the calling thread without
            // dispatching, and each model is wrapped together with the same account.
            this.Users =
                    userInfoContainer
                        .Users
                        .ToReadOnlyReactiveCollection(u => new UserViewModel(u, account), ImmediateScheduler.Instance)
                        .AddTo(CompositeDisposable);

            this.Users
                .ObserveProperty(x => x.Count)
                .Subscribe(count =>
                {
                    this.LessThanMaxCount.Value = (count < MaxUserCount);
                });

            // Read once, so edit rights are not checked again while this view model lives.
            this.CanAdd.Value = account.AllowEditUser();

            this.PerformAdd =
                    Observable
                    .CombineLatest(CanAdd, LessThanMaxCount, (ca, ltmc) => ca && ltmc)
                    .ToAsyncReactiveCommand()
                    .AddTo(CompositeDisposable);
            this.PerformAdd
                    .Subscribe(async _ =>
                    {
                        // The new user info must exist on touch before navigating, since the
                        // detail view model takes its user from touch.SelectedUserInfo.
                        await this.touch.AddUserInfo();
                        await this.navigationService.NavigateAsync("UserSettingDetailPage");
                    });

            // Created with no condition, so editing is always enabled; the command parameter is
            // the tapped UserViewModel.
            this.PerformEdit = new AsyncReactiveCommand<UserViewModel>();
            this.PerformEdit
                .Subscribe(async x =>
                {
                    await this.touch.SetSelectedUserInfo(x.Id);
                    await this.navigationService.NavigateAsync("UserSettingDetailPage");
                });

            this.PerformDelete = new Xamarin.Forms.Command(DeleteAction);

            // Only navigates back; nothing is written here.
            this.PerformSave = new AsyncReactiveCommand();
            this.PerformSave
                    .Subscribe(x =>
                    {
                        return navigationService.GoBackAsync();
                    });
        }

        private async void DeleteAction(object obj)
        {
            // The command parameter is cast directly to UserViewModel.
            var user = (UserViewModel)obj;

            // Cancel leaves both the selection and the data unchanged.
            if (!(await formsDialogService.DisplayAlertAsync(AppResources.Confirm, AppResources.DeleteUserMessage, AppResources.OK, AppResources.Cancel)))
            {
                return;
            }

            // DeleteUserInfo receives no id, so the user is selected on touch before it is called.
            await this.touch.SetSelectedUserInfo(user.Id);

            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
             {
                 await this.userInfoContainer.DeleteUserInfo();
             });

        }


        public System.Collections.ObjectModel.ReadOnlyObservableCollection<UserViewModel> Users { get; }



        public AsyncReactiveCommand PerformAdd { get; private set; }

        public AsyncReactiveCommand<UserViewModel> PerformEdit { get; private set; }

        public System.Windows.Input.ICommand PerformDelete { get; private set; }

        public AsyncReactiveCommand PerformSave { get; }

        public async void OnAppearing()
        {
            // Skips the loading indicator entirely when no update is required.
            if (!this.userInfoContainer.UpdateRequired) return;

            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
            {
                await this.userInfoContainer.LoadUsers();
            });
        }
    }
}
