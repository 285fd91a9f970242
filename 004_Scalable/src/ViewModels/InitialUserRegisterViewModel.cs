/*
 * Drives the initial user registration screen. It follows the touch model's selected user info and
 * mirrors that object's username and password into bindable properties. Saving is enabled only
 * while both contain non-whitespace text. The edit commands open separate pages for the name and
 * the password. Saving creates the user through the integrator service behind a loading indicator;
 * on success it calls the account's logout with the new credentials and resets navigation to the
 * login page, and on failure it shows an error chosen by network area.
 */
using System;
using System.Reactive.Linq;

using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using Xamarin.Forms;

using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class InitialUserRegisterViewModel : ViewModelBase
    {
        private readonly UserSetting userSetting;
        private readonly UserTouch touch;
        private readonly UserInfoContainer userInfoContainer;
        private readonly UserAccount account;
        private readonly Bms bms;
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly IntegratorService integratorService;

        public ReactiveProperty<IUserInfo> SelectedUserInfo { get; set; }

        public ReactiveProperty<string> Username { get; set; }

        public ReactiveProperty<string> Password { get; set; }

        /// <summary>
        /// Starts at the Users access level.
        /// </summary>
        public ReactiveProperty<AccessLevel> Level { get; set; } = new
            ReactiveProperty<AccessLevel>(AccessLevel.Users);

        /// <summary>
        /// Backing field for ShowPassword, which the constructor keeps in step with Password.
        /// </summary>
        private bool showPassword;
        public bool ShowPassword
        {
            get
            {
                return this.showPassword;
            }

            set
            {
                SetProperty(ref this.showPassword, value);
            }
        }


        private AsyncReactiveCommand performNameEdit;
        public AsyncReactiveCommand PerformNameEdit
        {
            get
            {
                return this.performNameEdit;
            }

            set
            {
                SetProperty(ref this.performNameEdit, value);
            }
        }

        private AsyncReactiveCommand performPasswordEdit;
        public AsyncReactiveCommand PerformPasswordEdit
        {
            get
            {
                return this.performPasswordEdit;
            }

            set
            {
                SetProperty(ref this.performPasswordEdit, value);
            }
        }

        public AsyncReactiveCommand PerformLevelEdit { get; set; }

        public AsyncReactiveCommand PerformSave { get; }

        public InitialUserRegisterViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, IntegratorService integratorService, UserSetting userSetting, UserTouch touch, UserInfoContainer userInfoContainer, UserAccount account, Bms bms)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.integratorService = integratorService;

            this.userSetting = userSetting;
            this.touch = touch;
            this.userInfoContainer = userInfoContainer;
            this.account = account;
            this.bms = bms;

            // Runs before any of the observations below are set up, so the first SelectedUserInfo
            // value read already reflects whatever this call changes on the touch model.
            this.touch.AddInitialUserInfo();

            // Re-emits the touch model's selected user info whenever it changes and passes it
            // through Choose, so downstream operators receive the info object itself. The
            // subscription is disposed with the view model's CompositeDisposable.
            this.SelectedUserInfo = this.touch.ObserveProperty(x => x.SelectedUserInfo)
                                             .Choose(s => s)
                                             .ToReactiveProperty()
                                             .AddTo(CompositeDisposable);

            // Select maps each selected info to an observable of its Username, and Switch drops
            // the previous info's stream when a new one arrives, so this property tracks only the
            // currently selected info.
            this.Username = this.SelectedUserInfo
                                .Select(x => x.ObserveProperty(s => s.Username))
                                .Switch()
                                .ToReactiveProperty()
                                .AddTo(CompositeDisposable);

            // Same switching pattern as Username, applied to Password.
            this.Password = this.SelectedUserInfo
                                .Select(x => x.ObserveProperty(s => s.Password))
                                .Switch()
                                .ToReactiveProperty()
                                .AddTo(CompositeDisposable);

            // A password of "abc" sets ShowPassword to true, and clearing it to an empty string
            // sets it back to false.
            this.Password.Subscribe(_ =>
            {
                this.ShowPassword = !string.IsNullOrEmpty(this.Password.Value);
            });

            // Relative navigation pushes the edit page on top of this one. If that page changes
            // the selected info's Username, the change reaches this page through the switched
            // subscription.
            this.PerformNameEdit = new AsyncReactiveCommand()
                                    .AddTo(this.CompositeDisposable);
            this.PerformNameEdit.Subscribe(async _ =>
            {
                await navigationService.NavigateAsync("UserNameEditPage");
            });

            this.PerformPasswordEdit = new AsyncReactiveCommand()
                                            .AddTo(this.CompositeDisposable);
            this.PerformPasswordEdit.Subscribe(async _ =>
            {
                await navigationService.NavigateAsync("UserPasswordEditPage");
            });

            // Built from a new false condition that nothing else refers to, so this command stays
            // unable to execute.
            this.PerformLevelEdit = new ReactiveProperty<bool>(false).ToAsyncReactiveCommand().AddTo(this.CompositeDisposable);

            // Whitespace-only input counts as empty, so "  " disables saving just as null does.
            IObservable<bool> userNotNull = this.Username.Select(p => !string.IsNullOrWhiteSpace(p));
            IObservable<bool> passwordNotNull = this.Password.Select(p => !string.IsNullOrWhiteSpace(p));
            IObservable<bool> LevelisUser = this.Level.Select(p => p.Equals(AccessLevel.Users));

            // Observe validate result and set command
            this.PerformSave = userNotNull.CombineLatest(passwordNotNull, (n, p) => n && p)
                                               .ToAsyncReactiveCommand();

            // CombineLatest produces a value only after both inputs have emitted, and the command
            // can run only while both flags are true. For example, username "admin" with password
            // "" gives true && false, so saving stays disabled.
            this.PerformSave.Subscribe(async _ =>
            {
                // Set inside the indicator callback so that the result is available after the
                // indicator closes.
                bool created = false;

                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, async () =>
                {
                    created = await integratorService.CreateUser(this.Username.Value, this.Password.Value);
                });

                if (created)
                {
                    await account.Logout(this.Username.Value, this.Password.Value);

                    // The leading slash makes Prism navigate absolutely, which replaces the
                    // navigation stack with the login page, so Back cannot return to registration.
                    await navigationService.NavigateAsync("/LoginPage");
                }
                else
                {
                    // An intranet connection gets the controller login error text, and any other
                    // network area gets the cloud one.
                    var message = account.NetworkArea == NetworkArea.Intranet ? AppResources.ControllerLoginError : AppResources.CloudLoginError;

                    await formsDialogService.DisplayAlertAsync("", message, AppResources.OK);
                }
            });
        }
    }
}
