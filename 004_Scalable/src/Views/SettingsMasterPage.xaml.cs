/*
 * Builds the settings master-detail screen. The settings page is resolved from the service
 * locator, and its view model receives the master view model's action delegates, so invoking an
 * action on the child runs the master's handler. The settings page then becomes the master, and a
 * platform-chosen user-setting page becomes the initial detail.
 */
using Xamarin.Forms;
using CommonServiceLocator;

namespace Scalable.Views {
    public partial class SettingsMasterPage : global::Scalable.Views.ExtendedMasterDetailPage {
        public SettingsMasterPage()
        {
            InitializeComponent();

            var page = CommonServiceLocator.ServiceLocator.Current.GetInstance<SettingsPage>();
            // BindingContext must already hold a SettingsMasterViewModel after
            // InitializeComponent, or this cast throws.
            var vm = (Scalable.ViewModels.SettingsMasterViewModel)BindingContext;
            var childVm = (Scalable.ViewModels.SettingsViewModel)page.BindingContext;
            childVm.PerformUserSetting = vm.PerformUserSetting;
            childVm.PerformTemperatureSetting = vm.PerformTemperatureSetting;
            childVm.PerformClockSetting = vm.PerformClockSetting;
            childVm.PerformVersion = vm.PerformVersion;
            childVm.PerformAlarm = vm.PerformAlarm;
            // The child's PerformModeSetting is bound to the master's PerformOperationMode.
            childVm.PerformModeSetting = vm.PerformOperationMode;
            childVm.PerformBack = vm.PerformBack;
            this.Master = new NavigationPage(page) { Title = page.Title };
            // Android gets its own user-setting page; every other platform uses UserSettingPage.
            if (Device.RuntimePlatform.Equals("Android"))
            {
                this.Detail = new NavigationPage(CommonServiceLocator.ServiceLocator.Current.GetInstance<UserSettingForAndroidPage>()) { Title = " " };
            }
            else
            {
                this.Detail = new NavigationPage(CommonServiceLocator.ServiceLocator.Current.GetInstance<UserSettingPage>()) { Title = " " };
            }

        }
    }
}
