using System.Linq;
using Scalable.Models;

using Scalable.Tests.Support;
using Scalable.ViewModels;
using Scalable.Views;
using Xunit;

namespace Scalable.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoggingInThroughTheCloudShowsTheZoneListOfTheBuilding()
        {
            using var controller = StandIn.Start();

            var app = AppSession.StartLoggedIn(controller);

            var zone = app.WaitForPage<ZonePage>();
            app.Run(() => zone.Title == "Example Building");
            Assert.Equal("Example Building", zone.Title);
            Assert.Equal(AccessLevel.Administrators, app.Resolve<UserAccount>().Level.Value);
        }

        [Fact]
        public void LoggingInOnTheIntranetFindsTheControllerAndIsKeptForTheNextStart()
        {
            var controller = StandIn.Intranet;
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            var app = first.Restart();

            app.LogIn("user0001", "userpass1", internet: false);

            var zone = app.WaitForPage<ZonePage>(40000);
            app.Run(() => zone.Title == "Example Building");
            Assert.Equal("Example Building", zone.Title);
            Assert.Equal(controller.Address, app.Resolve<UserAccount>().Address);
            var again = app.Restart();
            var auto = again.WaitForPage<ZonePage>();
            Assert.True(again.Run(() => auto.Title == "Example Building"));
            Assert.Equal(LoginStatus.LoggedIn, again.Resolve<UserAccount>().LoginStatus);
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndStaysOnTheLoginPage()
        {
            using var controller = StandIn.Start();
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            first.Resolve<UserSetting>().SaveInternetAddress(controller.BaseUri);
            var app = first.Restart();
            var login = app.WaitForPage<LoginPage>();
            var vm = (LoginViewModel)login.BindingContext;
            vm.Password.Value = "";
            Assert.False(vm.LoginCommand.CanExecute());

            app.LogIn("admin001", "wrongpass", internet: true);

            Assert.True(app.Run(() => app.Alerts.Count > 0));
            Assert.Equal(ConnectionStatus.NotFound.ToErrorMessage(false), app.Alerts.Last().Message);
            Assert.IsType<LoginPage>(app.CurrentPage);
        }
    }
}
