/*
 * Drives the privacy consent page. Accepting stores the consent and moves on to LoginPage, while
 * declining asks for confirmation and then calls Exit on the ISystemService. The item list ends
 * with an entry whose Content is empty, and the ItemAppearing handler watches for that entry to
 * set IsScrolled once.
 */
using System;
using Reactive.Bindings;
using CommonServiceLocator;
using Prism.Services;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Prism.Navigation;

namespace Scalable.ViewModels
{
    public class PrivacyProtectionViewModel : ViewModelBase
    {

        public PrivacyProtectionViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserSetting setting)
        {
            Items = new[]
            {
                new Privacy() { Content = AppResources.ConfirmPersonalInformation },
                new Privacy() { Content = "" }
            };
            PerformNo = new AsyncReactiveCommand();
            PerformNo.Subscribe(async () =>
            {
                var message = AppResources.Ending + System.Environment.NewLine + AppResources.IsItOK;
                var ret = await formsDialogService.DisplayAlertAsync("", message, AppResources.Yes, AppResources.No);
                // DisplayAlertAsync yields true only for the accept button, here AppResources.Yes.
                // The system service is resolved at that moment through the service locator rather
                // than injected.
                if (ret == true)
                {
                    var dependencyService = ServiceLocator.Current.GetInstance<IDependencyService>();
                    ISystemService systemService = dependencyService.Get<ISystemService>();
                    systemService.Exit();
                }
            });
            PerformYes = new AsyncReactiveCommand();
            PerformYes.Subscribe(async () =>
            {
                // Consent is saved before navigating, so it is stored even if navigation does not
                // complete.
                setting.SavePrivacyConsent(true);
                await navigationService.NavigateAsync("LoginPage");
            });
            ItemAppearing = new ReactiveCommand();
            ItemAppearing.Subscribe((x) =>
            {
                if (!(x is Privacy privacy)) { return; }
                if (privacy.Content == "")
                {
                    // Disposing the command stops it from handling later appearances, so
                    // IsScrolled is set once and items that appear afterwards are ignored.
                    ItemAppearing.Dispose();
                    IsScrolled = true;
                }
            });
        }

        public Privacy[] Items { get; }
        public AsyncReactiveCommand PerformNo { get; private set; }
        public AsyncReactiveCommand PerformYes { get; private set; }
        public ReactiveCommand ItemAppearing { get; private set; }

        bool isScrolled = false;
        public bool IsScrolled
        {
            get { return isScrolled; }
            set { SetProperty(ref isScrolled, value); }
        }
    }

    public class Privacy
    {
        public string Content { get; set; }
    }
}
