/*
 * Bootstraps the Prism application: it registers every navigable page and the shared services and
 * models in the Unity container, then picks the UI culture and chooses the first page. Prism calls
 * RegisterTypes before OnInitialized, so the singletons resolved at startup already exist. The
 * first page depends on the user's privacy consent and on whether the stored account allows
 * automatic login. ConfigureViewModelLocator replaces Prism's default naming rule, so each page
 * finds its view model by rewriting the page's type name.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using Prism.Mvvm;
using Scalable.Drivers;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Scalable.Views;
using CommonServiceLocator;
using Unity.ServiceLocation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Scalable
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The platform projects can pass an initializer that adds their own registrations; without
        /// one, only the registrations below are made.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer) { }

        protected override void OnStart()
        {
            // Starts App Center analytics and crash reporting, with one app key for Android and
            // one for iOS in the same string.
            AppCenter.Start("android=<android-app-secret>;ios=<ios-app-secret>;",
                   typeof(Analytics), typeof(Crashes));
        }


        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
            
        }

        protected override void OnInitialized()
        {
            // The locale must be set before it is read back on the next line.
            L10n.SetLocale();
            string locale = L10n.Locale();
            CultureInfo ci;
            // Some locale names from the device are not valid .NET culture names, so creation can
            // fail.
            try
            {
                ci = new CultureInfo(locale);
            }
            catch
            {
                // Retries without the last hyphen-separated part, so "en-XX" falls back to "en".
                ci = new CultureInfo(locale.Remove(locale.LastIndexOf("-")));
            }
            // The resource culture is set before InitializeComponent, so strings that the
            // application XAML loads come from the chosen language.
            AppResources.Culture = ci;
            InitializeComponent();


            // These are container singletons, so the instances resolved here are the same ones the
            // pages and services get later.
            var userAccount = Container.Resolve<UserAccount>();
            var userSetting = Container.Resolve<UserSetting>();

            // Resolving it here creates the single ConnectionError instance at startup rather than
            // on first use.
            var connectionError = Container.Resolve<ConnectionError>();
            
            // The account must be initialized before CanAutoLogin is read below.
            userAccount.Initialize();

            // Shows the privacy page when consent was never given or the policy has changed since
            // it was given; the return stops the login-based navigation below.
            if (!userSetting.PrivacyConsent || userSetting.IsPrivacyUpdated)
            {
                // LoginでAutoLogin無効にしないとバックグラウンド起動時にHomeページに遷移してしまう
                userAccount.ResetAutoLogin();
                
                NavigationService.NavigateAsync("PrivacyProtectionPage");
                return;
            }

            // On phones the app opens ZonePage inside a NavigationPage; every other idiom, tablets
            // included, opens MasterPage.
            if (userAccount.CanAutoLogin)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    NavigationService.NavigateAsync(@"NavigationPage/ZonePage");
                }
                else
                {
                    NavigationService.NavigateAsync(@"MasterPage");
                }
            }
            else
            {
                // Without automatic login the user signs in on LoginPage.
                NavigationService.NavigateAsync(@"LoginPage");
            }
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // L10n, Log and several pages find their services through the locator before any page
            // is shown.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(containerRegistry.GetContainer()));

            // Each page is registered under its class name, which is the key used by the
            // navigation strings in OnInitialized, such as "ZonePage" or "MasterPage".
            containerRegistry.RegisterForNavigation<AlarmAddressSettingPage>();
            containerRegistry.RegisterForNavigation<AlarmMailListPage>();
            containerRegistry.RegisterForNavigation<AlarmPage>();
            containerRegistry.RegisterForNavigation<ClockPage>();
            containerRegistry.RegisterForNavigation<ControllerPage>();
            containerRegistry.RegisterForNavigation<EcoTemperatureShiftPage>();
            containerRegistry.RegisterForNavigation<EulaPage>();
            containerRegistry.RegisterForNavigation<HistoryDetailPage>();
            containerRegistry.RegisterForNavigation<HistoryListPage>();
            containerRegistry.RegisterForNavigation<InitialUserRegisterPage>();
            containerRegistry.RegisterForNavigation<LicensePage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<MasterPage>();
            containerRegistry.RegisterForNavigation<ModeSettingPage>();
            containerRegistry.RegisterForNavigation<OperationPage>();
            containerRegistry.RegisterForNavigation<OtherSettingPage>();
            containerRegistry.RegisterForNavigation<PatternDayOfSchedulePage>();
            containerRegistry.RegisterForNavigation<PatternInhibitPage>();
            containerRegistry.RegisterForNavigation<PatternInhibitValuePage>();
            containerRegistry.RegisterForNavigation<PatternMasterPage>();
            containerRegistry.RegisterForNavigation<PatternModePage>();
            containerRegistry.RegisterForNavigation<PatternOnOffPage>();
            containerRegistry.RegisterForNavigation<PatternReturnBackPage>();
            containerRegistry.RegisterForNavigation<PatternReturnBackSettingPage>();
            containerRegistry.RegisterForNavigation<PatternReturnBackTemperaturePage>();
            containerRegistry.RegisterForNavigation<PatternReturnBackTimePage>();
            containerRegistry.RegisterForNavigation<PatternSavePage>();
            containerRegistry.RegisterForNavigation<PatternSettingPage>();
            containerRegistry.RegisterForNavigation<PatternTemperaturePage>();
            containerRegistry.RegisterForNavigation<PatternTimePage>();
            containerRegistry.RegisterForNavigation<PatternVentilationModePage>();
            containerRegistry.RegisterForNavigation<PatternVentilationOnOffPage>();
            containerRegistry.RegisterForNavigation<PatternVentilationPage>();
            containerRegistry.RegisterForNavigation<PatternViewForPhonePage>();
            containerRegistry.RegisterForNavigation<PrivacyProtectionPage>();
            containerRegistry.RegisterForNavigation<SavePage>();
            containerRegistry.RegisterForNavigation<ScheduleEditPage>();
            containerRegistry.RegisterForNavigation<ScheduleSelectForAndroidPage>();
            containerRegistry.RegisterForNavigation<ScheduleSelectPage>();
            containerRegistry.RegisterForNavigation<SecretPage>();
            containerRegistry.RegisterForNavigation<SettingsMasterPage>();
            containerRegistry.RegisterForNavigation<SettingsPage>();
            containerRegistry.RegisterForNavigation<SoftCoolPage>();
            containerRegistry.RegisterForNavigation<TemperaturePage>();
            containerRegistry.RegisterForNavigation<TemperatureRangeEditPage>();
            containerRegistry.RegisterForNavigation<TemperatureRangePage>();
            containerRegistry.RegisterForNavigation<UserAccessAreaSettingPage>();
            containerRegistry.RegisterForNavigation<UserLevelSettingPage>();
            containerRegistry.RegisterForNavigation<UserNameEditPage>();
            containerRegistry.RegisterForNavigation<UserPasswordEditPage>();
            containerRegistry.RegisterForNavigation<UserSettingDetailPage>();
            containerRegistry.RegisterForNavigation<UserSettingForAndroidPage>();
            containerRegistry.RegisterForNavigation<UserSettingPage>();
            containerRegistry.RegisterForNavigation<VentilationModePage>();
            containerRegistry.RegisterForNavigation<VentilationOnOffPage>();
            containerRegistry.RegisterForNavigation<VentilationPage>();
            containerRegistry.RegisterForNavigation<VersionPage>();
            containerRegistry.RegisterForNavigation<ZonePage>();

            // One controller client serves every driver interface, so the login's address and
            // token reach the REST, hub and download calls.
            containerRegistry.RegisterSingleton<SimpleControllerClient>();
            // Resolving the singleton during registration yields one object, which is then
            // registered as the instance behind each driver interface below.
            var controllerClient = Container.Resolve<SimpleControllerClient>();
            containerRegistry.RegisterInstance<IControllerClient>(controllerClient);
            containerRegistry.RegisterInstance<IRestClient>(controllerClient);
            containerRegistry.RegisterInstance<IHubClient>(controllerClient);
            containerRegistry.RegisterInstance<INotifyDriver>(controllerClient);
            containerRegistry.RegisterInstance<IDownloadClient>(controllerClient);
            // Authentication is a separate singleton, apart from the shared controller client.
            containerRegistry.RegisterSingleton<IAuthenticationClient, OAuth>();

            // Each service interface maps to one shared implementation for the whole run.
            containerRegistry.RegisterSingleton<ILoginService, LoginService>();
            containerRegistry.RegisterSingleton<ILogoutService, LogoutService>();
            containerRegistry.RegisterSingleton<IOperationService, OperationService>();
            containerRegistry.RegisterSingleton<IAlarmService, AlarmService>();
            containerRegistry.RegisterSingleton<IClockService, ClockService>();
            containerRegistry.RegisterSingleton<ISoftwareService, SoftwareService>();
            containerRegistry.RegisterSingleton<IScheduleService, ScheduleService>();
            containerRegistry.RegisterSingleton<IUserService, UserService>();
            containerRegistry.RegisterSingleton<IOutdoorOptionService, OutdoorOptionService>();
            containerRegistry.RegisterSingleton<IPersistenceService, PersistenceService>();
            // Concrete classes registered as singletons are resolved by class, without an
            // interface.
            containerRegistry.RegisterSingleton<DetectionServiceFactory>();
            containerRegistry.RegisterSingleton<IntegratorService>();

            // The model objects are shared singletons, so state written by one view model is seen
            // by every other view model that resolves the same model.
            containerRegistry.RegisterSingleton<UserAccount>();
            containerRegistry.RegisterSingleton<UserSetting>();
            containerRegistry.RegisterSingleton<UserTouch>();
            containerRegistry.RegisterSingleton<Alarm>();
            containerRegistry.RegisterSingleton<Clock>();
            containerRegistry.RegisterSingleton<Software>();
            containerRegistry.RegisterSingleton<Schedule>();
            containerRegistry.RegisterSingleton<Bms>();
            containerRegistry.RegisterSingleton<UserInfoContainer>();
            containerRegistry.RegisterSingleton<OutdoorOption>();

            // Dialog and visual-element helpers are also shared singletons, as is ConnectionError.
            containerRegistry.RegisterSingleton<IFormsDialogService, FormsDialogService>();
            containerRegistry.RegisterSingleton<IVisualElementService, VisualElementService>();
            containerRegistry.RegisterSingleton<ConnectionError>();
        }

        protected override void ConfigureViewModelLocator()
        {
            // The base setup runs first; the resolver set below then replaces the default type
            // mapping.
            base.ConfigureViewModelLocator();

            // The resolver is applied to every view whose view model is found by convention.
            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver((viewType) =>
            {
                var viewName = viewType.FullName;
                // Rewrites the namespace and drops "ForAndroid", so platform variants share one
                // view model: "Scalable.Views.UserSettingForAndroidPage" becomes
                // "Scalable.ViewModels.UserSettingPage".
                viewName = viewName.Replace(".Views.", ".ViewModels.");
                viewName = viewName.Replace(".Pages.", ".ViewModels.");
                viewName = viewName.Replace(".Phone.", "");
                viewName = viewName.Replace(".Tablet.", "");
                viewName = viewName.Replace("ForAndroid", "");
                string viewModelName;
                string suffix;
                // For a page, the trailing "Page" is dropped before "ViewModel" is appended, so
                // the example above becomes "Scalable.ViewModels.UserSettingViewModel".
                if (viewName.EndsWith("Page"))
                {
                    viewModelName = viewName.Substring(0, viewName.LastIndexOf("Page", StringComparison.Ordinal)) ?? "";
                    suffix = "ViewModel";
                }
                else
                {
                    viewModelName = viewName ?? "";
                    // A name ending in "View" gets only "Model", so "XView" maps to "XViewModel";
                    // any other name gets the full "ViewModel" suffix.
                    suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
                }
                // The view model is looked up in the view's own assembly, so the two types must be
                // compiled into the same assembly.
                var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
                var viewModelFullName = string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}", viewModelName, suffix, viewAssemblyName);
                // Type.GetType returns null when no type has the built name.
                return Type.GetType(viewModelFullName);
            });
        }
    }
}
