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
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Unity.ServiceLocation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Scalable
{
    public partial class App : PrismApplication
    {
        public App(IPlatformInitializer initializer = null) : base(initializer) { }

        protected override void OnStart()
        {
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
            L10n.SetLocale();
            string locale = L10n.Locale();
            CultureInfo ci;
            try
            {
                ci = new CultureInfo(locale);
            }
            catch
            {
                ci = new CultureInfo(locale.Remove(locale.LastIndexOf("-")));
            }
            AppResources.Culture = ci;
            InitializeComponent();


            var userAccount = Container.Resolve<UserAccount>();
            var userSetting = Container.Resolve<UserSetting>();

            var e = Container.Resolve<ConnectionError>();
            
            userAccount.Initialize();

            if (!userSetting.PrivacyConsent || userSetting.IsPrivacyUpdated)
            {
                // LoginでAutoLogin無効にしないとバックグラウンド起動時にHomeページに遷移してしまう
                userAccount.ResetAutoLogin();
                
                NavigationService.NavigateAsync("PrivacyProtectionPage");
                return;
            }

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
                NavigationService.NavigateAsync(@"LoginPage");
            }
        }

        protected override void ConfigureViewModelLocator()
        {
            base.ConfigureViewModelLocator();

            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver((viewType) =>
            {
                var viewName = viewType.FullName;
                viewName = viewName.Replace(".Views.", ".ViewModels.");
                viewName = viewName.Replace(".Pages.", ".ViewModels.");
                viewName = viewName.Replace(".Phone.", "");
                viewName = viewName.Replace(".Tablet.", "");
                viewName = viewName.Replace("ForAndroid", "");
                string viewModelName;
                string suffix;
                if (viewName.EndsWith("Page"))
                {
                    viewModelName = viewName.Substring(0, viewName.LastIndexOf("Page", StringComparison.Ordinal)) ?? "";
                    suffix = "ViewModel";
                }
                else
                {
                    viewModelName = viewName ?? "";
                    suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
                }
                var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
                var viewModelFullName = string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}", viewModelName, suffix, viewAssemblyName);
                return Type.GetType(viewModelFullName);
            });
        }
    }
}
