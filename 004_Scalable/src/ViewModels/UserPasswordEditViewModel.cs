using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    /// <summary>
    /// Password screen that runs as a small state machine: Old, then New, then Verify, all
    /// through the one Save command and one Password field.
    /// </summary>
    public class UserPasswordEditViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserTouch touch;

        private PasswordInputMode passwordInputMode;

        public UserPasswordEditViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.touch = touch;

            // A user being added has no old password to check, so that path starts at New.
            this.PasswordInputMode = (touch.IsUserAdd) ? PasswordInputMode.New : PasswordInputMode.Old;

            // Taken once at construction; with no selected user it is empty, so Old mode then
            // matches only an empty entry.
            string currentPassword = touch.SelectedUserInfo.GetOr(default(IUserInfo))?.Password ?? string.Empty;
            // Holds the first entry between New and Verify; it lives in the closure, not in a
            // bound property.
            string newPassword = string.Empty;

            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async a =>
            {
                await navigationService.GoBackAsync();
            });

            Password = new ReactiveProperty<string>(string.Empty);

            // Save is enabled only while the current text passes CheckValidPassword, including in
            // Old and Verify modes.
            var isExecute = Password
                .Select(p => UserInfo.CheckValidPassword(p));

            PerformSave = new AsyncReactiveCommand(isExecute);
            PerformSave.Subscribe(async a =>
            {
                switch (PasswordInputMode)
                {
                    case PasswordInputMode.New:
                        newPassword = Password.Value;
                        // Clearing the field before switching mode makes the user type the
                        // password again for Verify.
                        Password.Value = string.Empty;
                        PasswordInputMode = PasswordInputMode.Verify;
                        break;
                    case PasswordInputMode.Verify:
                        // On mismatch the mode stays Verify and the field keeps its text, so the
                        // user retries only the confirmation.
                        if (!object.Equals(newPassword, Password.Value))
                        {
                            await formsDialogService.DisplayAlertAsync("", AppResources.PasswordMathErrorMessage, AppResources.OK);
                            break;
                        }

                        touch.SelectedUserInfo.Match(info =>
                        {
                            // Password.Value equals newPassword here, so either could be stored.
                            info.Password = Password.Value;
                        }, () =>
                        {

                        });

                        await navigationService.GoBackAsync();
                        break;
                    case PasswordInputMode.Old:
                        // A wrong current password leaves the mode at Old; only a match moves
                        // on to New with a cleared field.
                        if (!object.Equals(currentPassword, Password.Value))
                        {

                            await formsDialogService.DisplayAlertAsync("", AppResources.PasswordWrongMessage, AppResources.OK);
                            break;
                        }

                        PasswordInputMode = PasswordInputMode.New;
                        Password.Value = string.Empty;
                        break;
                }
            });
        }

        public ReactiveProperty<string> Password { get; set; }

        public PasswordInputMode PasswordInputMode
        {
            get { return passwordInputMode; }
            set { SetProperty(ref passwordInputMode, value); }
        }

        public int MaximumPassword => UserInfo.MaximumPassword();

        public AsyncReactiveCommand PerformBack { get; private set; }

        public AsyncReactiveCommand PerformSave { get; private set; }

    }
}
