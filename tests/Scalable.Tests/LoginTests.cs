/*
 * The tests run whole app sessions against controllers started by StandIn and check where login,
 * logout and failures leave the user. Most of them save privacy consent on a first session and
 * then Restart it, so the next start begins from the stored settings. Pages are reached through
 * WaitForPage, and view models are driven through their commands. The Get helper checks the
 * controller's own records through its token and REST endpoints, and the discovery test answers
 * the intranet search with UDP replies built byte by byte. The discovery group and port are
 * process-wide statics, so that test restores them in a finally block.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Scalable.Services;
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
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();

            var app = AppSession.StartLoggedIn(controller);

            var zone = app.WaitForPage<ZonePage>();
            // Run is given the title condition and the title is then asserted on its own, so a
            // page that never gets its title fails with the actual value shown.
            app.Run(() => zone.Title == "Example Building");
            Assert.Equal("Example Building", zone.Title);
            Assert.Equal(AccessLevel.Administrators, app.Resolve<UserAccount>().Level.Value);
        }

        [Fact]
        public void LoggingInOnTheIntranetFindsTheControllerAndIsKeptForTheNextStart()
        {
            using var scope = AppSession.Scope();
            // Unlike StandIn.Start, this controller is not wrapped in using, so the test does not
            // dispose it.
            var controller = StandIn.Intranet;
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            // The consent saved on the first session takes effect only after this restart, which
            // then shows the login page.
            var app = first.Restart();

            app.LogIn("user0001", "userpass1", internet: false);

            // The longer wait allows for finding the controller on the intranet before the zone
            // page appears.
            var zone = app.WaitForPage<ZonePage>(40000);
            app.Run(() => zone.Title == "Example Building");
            Assert.Equal("Example Building", zone.Title);
            Assert.Equal(controller.Address, app.Resolve<UserAccount>().Address);
            // A second restart with no further login must reach the zone page on its own and show
            // a logged-in account.
            var again = app.Restart();
            var auto = again.WaitForPage<ZonePage>();
            Assert.True(again.Run(() => auto.Title == "Example Building"));
            Assert.Equal(LoginStatus.LoggedIn, again.Resolve<UserAccount>().LoginStatus);
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndStaysOnTheLoginPage()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            first.Resolve<UserSetting>().SaveInternetAddress(controller.BaseUri);
            var app = first.Restart();
            var login = app.WaitForPage<LoginPage>();
            var vm = (LoginViewModel)login.BindingContext;
            var password = AppSession.Find<Xamarin.Forms.Entry>(login, e => e.IsPassword);
            // Text one character over the limit is expected to be rejected whole, leaving the
            // entry empty rather than cut to the maximum length.
            password.Text = new string('a', UserInfo.MaximumPassword() + 1);
            Assert.Equal("", password.Text);
            vm.Password.Value = "";
            // With an empty password the login command must stay disabled.
            Assert.False(vm.LoginCommand.CanExecute());

            app.LogIn("admin001", "wrongpass", internet: true);

            Assert.True(app.Run(() => app.Alerts.Count > 0));
            // A wrong password is expected to produce the NotFound error text, formatted with
            // false, as the latest alert.
            Assert.Equal(ConnectionStatus.NotFound.ToErrorMessage(false), app.Alerts.Last().Message);
            Assert.IsType<LoginPage>(app.CurrentPage);
        }
    

        /// <summary>
        /// The helper gets a bearer token with the password grant as admin001, then fetches the
        /// path under /api/v1/ and returns the raw body. It blocks on Result throughout.
        /// </summary>
        private static string Get(Controller.Running controller, string path)
        {
            using var http = new HttpClient();
            var token = JsonNode.Parse(http.PostAsync(controller.BaseUri + "/Token", new FormUrlEncodedContent(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("grant_type", "password"),
                new System.Collections.Generic.KeyValuePair<string, string>("username", "admin001"),
                new System.Collections.Generic.KeyValuePair<string, string>("password", "adminpass1"),
            })).Result.Content.ReadAsStringAsync().Result)["access_token"].ToString();
            http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("bearer", token);
            return http.GetStringAsync(controller.BaseUri + "/api/v1/" + path).Result;
        }

        [Fact]
        public void TheIntegratorRegistersTheFirstUserWhoCanThenLogIn()
        {
            using var scope = AppSession.Scope();
            // The seeded user is added to the controller's users array before it starts, with
            // level 3 and no accesses or devices. Logging in as this user is expected to open
            // InitialUserRegisterPage.
            using var controller = StandIn.Start(s => s["users"].AsArray().Add(JsonNode.Parse(
                "{\"id\":\"0b8e4c1d-2f3a-4b5c-8d9e-0f1a2b3c4d5e\",\"username\":\"Integrator\",\"password\":\"integrator1\",\"level\":3,\"accesses\":[],\"ownDevices\":[]}")));
            var app = AppSession.StartLoggedIn(controller, "Integrator", "integrator1");
            var register = (InitialUserRegisterViewModel)app.WaitForPage<InitialUserRegisterPage>().BindingContext;

            register.PerformNameEdit.Execute();
            var name = (UserNameEditViewModel)app.WaitForPage<UserNameEditPage>().BindingContext;
            name.Username.Value = "owner001";
            name.PerformSave.Execute();
            // Each edit page returns to InitialUserRegisterPage before the next command runs,
            // because the register view model is reused across the round trips.
            app.WaitForPage<InitialUserRegisterPage>();
            register.PerformPasswordEdit.Execute();
            var password = (UserPasswordEditViewModel)app.WaitForPage<UserPasswordEditPage>().BindingContext;
            password.Password.Value = "ownerpass1";
            password.PerformSave.Execute();
            password.Password.Value = "ownerpass1";
            password.PerformSave.Execute();
            // Only after the second save is the register page awaited again.
            app.WaitForPage<InitialUserRegisterPage>();
            register.PerformSave.Execute();

            app.WaitForPage<LoginPage>();
            // The controller's user list is read directly, to prove the registration reached it
            // before the new user logs in.
            Assert.Contains("owner001", Get(controller, "Users"));
            app.LogIn("owner001", "ownerpass1", internet: true);
            app.WaitForPage<ZonePage>();
        }

        [Fact]
        public void LoggingOutReturnsToLoginAndStopsAutoLogin()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var app = AppSession.StartLoggedIn(controller);
            var zone = (ZoneViewModel)app.WaitForPage<ZonePage>().BindingContext;
            zone.PerformSettings.Execute();
            var settings = (SettingsViewModel)app.WaitForPage<SettingsPage>().BindingContext;

            // The answer is queued before the logout command, so the confirmation alert that the
            // command raises is accepted.
            app.AnswerAlert(true);
            settings.PerformLogout.Execute();

            app.WaitForPage<LoginPage>();
            Assert.False(app.Resolve<UserAccount>().CanAutoLogin);
            // After a restart, the logged-out account must stay on the login page.
            app.Restart().WaitForPage<LoginPage>();
        }

        [Fact]
        public void AControllerThatStopsAnsweringLogsTheUserOutWithOneAlert()
        {
            using var scope = AppSession.Scope();
            // The controller is not in a using statement because the test disposes it halfway
            // through, at the point where it must stop answering.
            var controller = StandIn.Start();
            var app = AppSession.StartLoggedIn(controller);
            app.WaitForPage<ZonePage>();
            var before = app.Alerts.Count;
            controller.Dispose();

            // The first request may find the pooled connection closed; the next one is refused.
            var unit = app.Resolve<Bms>().Indoors.First();
            // There are at most three rounds, and each fires two refreshes at once, so the
            // single-alert check below also covers requests that fail together. The loop stops as
            // soon as any alert appears.
            for (var i = 0; i < 3 && app.Alerts.Count == before; i++)
                app.Await(Task.WhenAll(app.Resolve<IOperationService>().Refresh(unit), app.Resolve<IOperationService>().Refresh(unit)));

            app.WaitForPage<LoginPage>();
            // Exactly one alert more than before: the concurrent failures must not each raise
            // their own.
            Assert.Equal(before + 1, app.Alerts.Count);
            Assert.Equal(LoginStatus.LoggedOut, app.Resolve<UserAccount>().LoginStatus);
        }

        [Fact]
        public void RefusingConsentAfterAKeptLoginStopsAutoLogin()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var app = AppSession.StartLoggedIn(controller);
            app.WaitForPage<ZonePage>();
            // Consent is withdrawn while the login is still kept, and the check comes on the next
            // start.
            app.Resolve<UserSetting>().SavePrivacyConsent(false);

            var again = app.Restart();

            again.WaitForPage<PrivacyProtectionPage>();
            // The restarted session must ask for consent again and report the stored login as
            // logged out.
            Assert.Equal(LoginStatus.LoggedOut, again.Resolve<ILoginService>().GetLoginInformation().LoginStatus);
        }

        [Fact]
        public void DiscoveryKeepsOnlyWellFormedRepliesOfTheControllerModel()
        {
            using var scope = AppSession.Scope();
            using var responder = new UdpClient(AddressFamily.InterNetwork) { ExclusiveAddressUse = false };
            responder.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            responder.Client.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.4"), 0));
            var port = ((IPEndPoint)responder.Client.LocalEndPoint).Port;
            // The static group and port are swapped so the service sends its request to the
            // responder, and the old values are put back in finally for the other tests.
            var (group, oldPort) = (IntranetDetectionService.DiscoveryGroup, IntranetDetectionService.DiscoveryPort);
            IntranetDetectionService.DiscoveryGroup = "127.0.0.4";
            IntranetDetectionService.DiscoveryPort = port;
            try
            {
                var reply = Task.Run(async () =>
                {
                    // The responder answers only once a request has arrived, sending the four
                    // datagrams back to the sender's endpoint.
                    var request = await responder.ReceiveAsync();
                    // Four replies are sent: a valid one, one with another model name, one whose
                    // header byte is changed, and one cut to its first 4 bytes. Only the first
                    // should be kept.
                    foreach (var datagram in new[] { Reply("127.0.0.9", "BMS-IWF0320"), Reply("127.0.0.8", "OTHER-MODEL"), Header(Reply("127.0.0.6", "BMS-IWF0320")), Reply("127.0.0.7", "BMS-IWF0320").Take(4).ToArray() })
                        await responder.SendAsync(datagram, datagram.Length, request.RemoteEndPoint);
                });

                var found = new IntranetDetectionService().GetAddresses("", "").Result;

                Assert.Equal(new[] { "127.0.0.9" }, found.GetOr(null).Select(d => d.BaseUri));
            }
            finally
            {
                (IntranetDetectionService.DiscoveryGroup, IntranetDetectionService.DiscoveryPort) = (group, oldPort);
            }
        }

        private static byte[] Header(byte[] reply)
        {
            // The changed byte makes the header differ from the one Reply writes, while the length
            // and every other field stay valid.
            reply[3] = 0x13;
            return reply;
        }

        /// <summary>The 49-byte reply: header, type, an Ethernet block (MAC, address, mask), a Wi-Fi block, the model name.</summary>
        private static byte[] Reply(string address, string model)
        {
            // The offsets are 0 to 4 for the header and type, 5 to 10 for the MAC (left zero), 11
            // to 14 for the address and 15 to 18 for the mask. 19 to 32 are the Wi-Fi block, left
            // zero, and 33 to 48 hold the model padded with spaces to 16 characters, ending at
            // byte 49.
            var bytes = new byte[49];
            new byte[] { 0xff, 0x10, 0x48, 0x12, 0x01 }.CopyTo(bytes, 0);
            IPAddress.Parse(address).GetAddressBytes().CopyTo(bytes, 11);
            new byte[] { 255, 255, 255, 0 }.CopyTo(bytes, 15);
            Encoding.ASCII.GetBytes(model.PadRight(16)).CopyTo(bytes, 33);
            return bytes;
        }
    }
}
