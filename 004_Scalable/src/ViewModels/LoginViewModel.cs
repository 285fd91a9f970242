/*
 * Builds the login screen's state and commands in the constructor, all of them disposed with
 * CompositeDisposable. Login is enabled only while user name and password are both non-empty.
 * Running it asks the detection service of the chosen area for controller addresses and lets the
 * user pick when more than one answers. It then logs in through UserAccount.LoginNew and navigates
 * by the returned access level. Both long steps run under DisplayIndicatorAsync, and failed
 * results end in an alert. The other commands open the help link after a confirmation, show the
 * privacy page, or exit through ISystemService.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CommonServiceLocator;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    /// <summary>
    /// Finds the controller in the chosen network area, logs in to it and opens the zone list, or
    /// the first user's registration when the integrator logs in.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        public LoginViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserAccount account, DetectionServiceFactory detectionServiceFactory, Software software)
        {
            Username = new ReactiveProperty<string>(account.Name).AddTo(CompositeDisposable);
            // The password starts as null, so the login flag below is false until something is
            // typed.
            Password = new ReactiveProperty<string>().AddTo(CompositeDisposable);
            IsInternet = new ReactiveProperty<bool>(account.NetworkArea == NetworkArea.Internet).AddTo(CompositeDisposable);
            // IsIntranet starts as the opposite of IsInternet, so exactly one area is chosen from
            // the start; an account saved with NetworkArea.Internet opens with IsInternet true and
            // IsIntranet false.
            IsIntranet = new ReactiveProperty<bool>(!IsInternet.Value).AddTo(CompositeDisposable);
            // The two check boxes choose one area at a time.
            IsIntranet.Subscribe(x => IsInternet.Value = !x).AddTo(CompositeDisposable);
            // Setting one flag sets the other, whose subscription writes the first back to the
            // value it already holds; ReactiveProperty by default raises nothing for an equal
            // value, so the exchange stops there.
            IsInternet.Subscribe(x => IsIntranet.Value = !x).AddTo(CompositeDisposable);

            software.Load();
            Version = software.ClientVersion;
            Copyright = typeof(LoginViewModel).GetTypeInfo().Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

            // Both properties push their current value on subscription, so the flag is known at
            // once; the async command is also disabled while a login is running, which stops a
            // second tap from starting another.
            LoginCommand = Username.CombineLatest(Password, (u, p) => !string.IsNullOrEmpty(u) && !string.IsNullOrEmpty(p))
                .ToAsyncReactiveCommand()
                .AddTo(CompositeDisposable);
            LoginCommand.Subscribe(async () =>
            {
                var area = IsInternet.Value ? NetworkArea.Internet : NetworkArea.Intranet;
                var found = await formsDialogService.DisplayIndicatorAsync(AppResources.LoggedInMessage,
                    () => detectionServiceFactory.Create(area).GetAddresses(Username.Value, Password.Value));
                // A failed search is treated like an empty array here, so both cases reach the
                // alert below, where IsFail picks the message.
                var destinations = found.GetOr(new Destination[0]);
                if (destinations.Length == 0)
                {
                    // A failed search shows the status's message, worded for the intranet when
                    // that area was chosen; a search that worked but found nothing shows
                    // ControllerNotFoundMessage.
                    var message = found.IsFail ? found.GetFailOr(ConnectionStatus.None).ToErrorMessage(area == NetworkArea.Intranet) : AppResources.ControllerNotFoundMessage;
                    await formsDialogService.DisplayAlertAsync("", message, AppResources.OK);
                    return;
                }

                var destination = destinations[0];
                if (destinations.Length > 1)
                {
                    // Several controllers answered: the user picks one by its name or address.
                    var names = destinations.Select(d => d.MachineName ?? d.BaseUri).ToArray();
                    var chosen = await formsDialogService.DisplayActionSheetAsync(AppResources.ControllerList, AppResources.Cancel, null, names);
                    // The answer is matched back by the same name-or-address text that was shown,
                    // so two controllers showing the same text resolve to the first; an answer
                    // matching no entry leaves destination null.
                    destination = destinations.FirstOrDefault(d => (d.MachineName ?? d.BaseUri) == chosen);
                    if (destination == null)
                    {
                        // No controller was chosen, so the command ends quietly, without an alert.
                        return;
                    }
                }

                var result = await formsDialogService.DisplayIndicatorAsync(AppResources.LoggedInMessage,
                    () => account.LoginNew(area, destination, Username.Value, Password.Value));
                // Match awaits whichever branch applies: success gives an access level, failure
                // gives a status shown as an alert worded for the chosen area.
                await result.Match(
                    async level =>
                    {
                        // The integrator goes on to register the first user instead of seeing the
                        // zone list.
                        if (level == AccessLevel.Integrator)
                        {
                            await navigationService.NavigateAsync("InitialUserRegisterPage");
                        }
                        else if (Device.Idiom == TargetIdiom.Phone)
                        {
                            // A leading slash makes Prism replace the whole navigation stack, so
                            // going back does not return to the login page; phones get the zone
                            // list and other idioms the split view.
                            await navigationService.NavigateAsync("/NavigationPage/ZonePage");
                        }
                        else
                        {
                            await navigationService.NavigateAsync("/MasterPage");
                        }
                    },
                    async status => await formsDialogService.DisplayAlertAsync("", status.ToErrorMessage(area == NetworkArea.Intranet), AppResources.OK));
            });

            PerformHelp = new AsyncReactiveCommand();
            PerformHelp.Subscribe(async () =>
            {
                // The help link opens only after the user answers Yes; No leaves the page as it
                // is.
                var confirm = await formsDialogService.DisplayAlertAsync("", AppResources.ConfirmWebAccess, AppResources.Yes, AppResources.No);
                if (confirm)
                {
                    Device.OpenUri(new Uri(AppResources.InfomationUrl));
                }
            });

            PerformPrivacy = new AsyncReactiveCommand();
            PerformPrivacy.Subscribe(async () => await navigationService.NavigateAsync("PrivacyProtectionPage"));

            PerformBack = new ReactiveCommand();
            PerformBack.Subscribe(() => ServiceLocator.Current.GetInstance<IDependencyService>().Get<ISystemService>().Exit());
        }

        public ReactiveProperty<string> Username { get; }
        public ReactiveProperty<string> Password { get; }
        /// <summary>
        /// The length limits are read from UserInfo each time a binding asks for them.
        /// </summary>
        public int MaximumUsername => UserInfo.MaximumUsername();
        public int MaximumPassword => UserInfo.MaximumPassword();
        public ReactiveProperty<bool> IsIntranet { get; }
        public ReactiveProperty<bool> IsInternet { get; }
        public AsyncReactiveCommand LoginCommand { get; }
        public AsyncReactiveCommand PerformHelp { get; }
        public AsyncReactiveCommand PerformPrivacy { get; }
        public ReactiveCommand PerformBack { get; }
        public string Version { get; }
        public string Copyright { get; }
    }
}
