/*
 * End-to-end tests of the settings screens. They drive a headless Xamarin.Forms app through
 * AppSession against a local controller started by Stand, whose JSON seed each test may edit
 * first. Most tests log in once on the intranet, restart so the app comes up from the kept login,
 * open SettingsPage from the zone page's toolbar, and then reach each sub-page by tapping the
 * table row bound to a view-model command. Outcomes are checked in the view models and also on the
 * controller itself, by reading its REST resources back with an administrator token through Get.
 * Confirmations are answered with AnswerAlert before the tap that raises them, and Text looks up
 * expected messages in the app's resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using System.Windows.Input;
using Scalable.Controls;
using Scalable.Host;
using Scalable.Models;
using Scalable.Tests.Support;
using Scalable.Utilities;
using Scalable.ViewModels;
using Scalable.Views;
using Xamarin.Forms;
using Xunit;

namespace Scalable.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// A stand-in of the test's own; Dispose stops it and gives the test thread back the
        /// runner's SynchronizationContext (the app's, never pumped after the test, would hold the runner's next step).
        /// </summary>
        sealed class Stand : IDisposable
        {
            /// <summary>
            /// Captured when the Stand is constructed, which is on the test thread before the app
            /// installs its own context.
            /// </summary>
            readonly SynchronizationContext runner = SynchronizationContext.Current;
            public readonly Controller.Running Controller;

            /// <summary>
            /// The edit delegate is handed to StandIn.Start with the seed as a JsonNode. Tests use
            /// it to add history records, users or mail lists, to change outOption, or to remove
            /// the update offer.
            /// </summary>
            public Stand(Action<JsonNode> edit = null) => Controller = StandIn.Start(edit);

            public void Dispose()
            {
                Controller.Dispose();
                SynchronizationContext.SetSynchronizationContext(runner);
            }
        }

        /// <summary>
        /// A history record with id -1 and no unit. The history list shows it as "-" between the
        /// two unit records by date, and Alarm reports it with area and unit "-" and code C1.
        /// </summary>
        const string ControllerRecord = "{\"no\":3,\"id\":-1,\"date\":\"2024-04-29T10:00:00\",\"displayCode\":\"C1\",\"detail\":\"Controller\"}";

        /// <summary>
        /// Builds a new ResourceManager on each call over Scalable.Resx.AppResources in App's
        /// assembly. GetString(key) then uses the current UI culture, so expected texts match what
        /// the app shows.
        /// </summary>
        static string Text(string key) => new System.Resources.ResourceManager("Scalable.Resx.AppResources", typeof(App).Assembly).GetString(key);

        /// <summary>The app after an earlier login on the intranet (kept as LoginService keeps it), started again.</summary>
        static AppSession StartOnIntranet(Stand stand, string user = "admin001", string password = "adminpass1")
        {
            // The first session records privacy consent and logs in with LoginNew. The session
            // returned by Restart is the one the test drives.
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            first.Await(first.Resolve<UserAccount>().LoginNew(NetworkArea.Intranet, new Destination(stand.Controller.BaseUri), user, password));
            return first.Restart();
        }

        /// <summary>The zone list's toolbar "Setting", once the building is shown.</summary>
        static SettingsPage OpenSettings(AppSession app)
        {
            // The title must show the building name before the toolbar is used; First throws if no
            // "Setting" item exists.
            var zone = app.WaitForPage<ZonePage>();
            Assert.True(app.Run(() => zone.Title == "Example Building"));
            ((IMenuItemController)zone.ToolbarItems.First(t => t.Text == "Setting")).Activate();
            var page = app.WaitForPage<SettingsPage>();
            // Waits up to 5000 for the clock to hold a year after 2000, meaning the controller's
            // time has loaded in place of the default DateTime, whose year is 1. The result is not
            // asserted, so a slow load only costs time.
            app.Run(() => ((SettingsViewModel)page.BindingContext).Clock.Value.Year > 2000, 5000);
            return page;
        }

        /// <summary>
        /// Flattens every TableView on the page by taking each root, then each section, then each
        /// cell.
        /// </summary>
        static IEnumerable<Cell> Cells(Page page) => AppSession.Descendants(page).OfType<TableView>().SelectMany(t => t.Root).SelectMany(s => s);

        /// <summary>
        /// Returns the first element of type T found inside any ViewCell's view. First throws if
        /// there is none.
        /// </summary>
        static T InCells<T>(Page page) where T : Element
            => Cells(page).OfType<ViewCell>().SelectMany(c => AppSession.Descendants(c.View)).OfType<T>().First();

        /// <summary>A tap on a table row, as the platform reports it.</summary>
        static void TapCell(Cell cell)
        {
            // Climbs Parent links until it reaches a TableView, then selects the row through that
            // table's model. A cell outside any TableView runs Parent out to null and ends in a
            // NullReferenceException.
            Element table = cell;
            while (!(table is TableView))
                table = table.Parent;
            ((ITableViewController)table).Model.RowSelected(cell);
        }

        /// <summary>Taps the row of the page that runs the view model's command.</summary>
        static void Tap<T>(Page page, Func<T, ICommand> command)
            => TapCell(Cells(page).OfType<CommandBindableViewCell>().First(c => c.Command == command((T)page.BindingContext)));

        /// <summary>
        /// Relies on the page's confirming item being the last one on its toolbar.
        /// </summary>
        static void Done(Page page) => ((IMenuItemController)page.ToolbarItems.Last()).Activate();

        static AlarmMailListPage OpenMailList(AppSession app)
        {
            // Settings, then Alarm, then Mail: the path both mail-list tests take.
            Tap<SettingsViewModel>(OpenSettings(app), v => v.PerformAlarm);
            Tap<AlarmViewModel>(app.WaitForPage<AlarmPage>(), v => v.PerformMail);
            return app.WaitForPage<AlarmMailListPage>();
        }

        static AlarmAddressSettingPage EnterAddress(AppSession app, string address)
        {
            // Writes the first Entry on the page and confirms it. The page is returned so a caller
            // can check that it stays current after a refused address.
            var page = app.WaitForPage<AlarmAddressSettingPage>();
            AppSession.Find<Entry>(page).Text = address;
            Done(page);
            return page;
        }

        /// <summary>The stand-in's resource (or "version", from the token) as an administrator reads it.</summary>
        static JsonNode Get(AppSession app, Stand stand, string path)
        {
            using var http = new HttpClient();
            // Fetches a token with fixed administrator credentials, independent of the app's
            // login, so reads work even when the app is logged in as an ordinary user.
            var form = new StringContent("grant_type=password&username=admin001&password=adminpass1", null, "application/x-www-form-urlencoded");
            var token = JsonNode.Parse(app.Await(app.Await(http.PostAsync(stand.Controller.BaseUri + "/Token", form)).Content.ReadAsStringAsync()));
            http.DefaultRequestHeaders.Add("Authorization", "bearer " + token["access_token"]);
            // For "version", the value comes from the token response itself. Any other path is
            // fetched from /api/v1/{path} and parsed as JSON.
            return path == "version" ? token[path] : JsonNode.Parse(app.Await(http.GetStringAsync(stand.Controller.BaseUri + "/api/v1/" + path)));
        }

        [Fact]
        public void AlarmHistoryListsTheRecordsNewestFirstWithTheUnitsNamesAndResets()
        {
            using var stand = new Stand(s => s["histories"].AsArray().Add(JsonNode.Parse(ControllerRecord)));
            var app = StartOnIntranet(stand);
            Tap<SettingsViewModel>(OpenSettings(app), v => v.PerformAlarm);
            Tap<AlarmViewModel>(app.WaitForPage<AlarmPage>(), v => v.PerformHistory);
            var list = app.WaitForPage<HistoryListPage>();
            var vm = (HistoryListViewModel)list.BindingContext;
            // Expects three items: the two unit records already in the seed plus ControllerRecord.
            Assert.True(app.Run(() => vm.Items.Value.Count() == 3));

            // Newest first: the 2024-04-29 controller record sits between the two unit records,
            // and its name shows as "-".
            Assert.Equal(new[] { "Room 201", "-", "Room 102" }, vm.Items.Value.Select(i => i.Name));
            AppSession.Find<ListView>(list).NotifyRowTapped(0, null);
            var detail = app.WaitForPage<HistoryDetailPage>();
            // The detail's FullName joins the zone name and the unit name with a colon.
            Assert.Equal("West Zone:Room 201", ((HistoryDetailViewModel)detail.BindingContext).SelectedHistory.Value.FullName);

            // Pops the detail page and then the list to return to AlarmPage. The alert answer is
            // queued next for the confirmation that PerformHistoryReset raises.
            app.Await(detail.Navigation.PopAsync());
            app.Await(app.CurrentPage.Navigation.PopAsync());
            app.AnswerAlert(true);
            Tap<AlarmViewModel>(app.WaitForPage<AlarmPage>(), v => v.PerformHistoryReset);
            // Polls the controller for up to 5000 until its history list is empty.
            Assert.True(app.Run(() => Get(app, stand, "Histories").AsArray().Count == 0, 5000));
            Assert.Equal(Text("ConfirmationOfClearMessage"), app.Alerts.Last().Message);
        }

        [Fact]
        public void TheAlarmMailListAddsEditsAndDeletesAddressesAndRefusesAMalformedOne()
        {
            using var stand = new Stand();
            var app = StartOnIntranet(stand);
            var list = OpenMailList(app);
            var vm = (AlarmMailListViewModel)list.BindingContext;
            // The default seed holds one address.
            Assert.True(app.Run(() => vm.Addresses.Count == 1));

            AppSession.Tap(AppSession.Find<Controls.ImageButton>(Cells(list).OfType<AddButtonViewCell>().First()));
            EnterAddress(app, "not an address");
            // The malformed address raises an alert and leaves the address page open, so the next
            // EnterAddress fills in the same page.
            Assert.True(app.Run(() => app.Alerts.Count > 0));
            Assert.Equal(Text("AlarmMailInvalidErrorMessage"), app.Alerts.Last().Message);
            EnterAddress(app, "night@example.com");
            Assert.True(app.Run(() => vm.Addresses.Count == 2));
            // The new address is appended as the controller's second entry.
            Assert.Equal("night@example.com", (string)Get(app, stand, "MailLists")[1]["address"]);

            // The row bound to Id 1 is the seeded address; tapping its label opens the edit page
            // with that address filled in.
            var first = Cells(list).First(c => c.BindingContext is MailAddressViewModel m && m.Id == 1);
            AppSession.Tap(AppSession.Find<LabelButton>(first));
            Assert.Equal("facility@example.com", AppSession.Find<Entry>(app.WaitForPage<AlarmAddressSettingPage>()).Text);
            EnterAddress(app, "day@example.com");
            // Editing replaces entry 0 on the controller instead of adding one.
            Assert.True(app.Run(() => (string)Get(app, stand, "MailLists")[0]["address"] == "day@example.com", 5000));

            app.AnswerAlert(true);
            // The delete button is found by its Command, and the yes answer queued above confirms
            // the deletion.
            AppSession.Tap(AppSession.Find<Controls.ImageButton>(first, b => b.Command == vm.PerformDelete));
            Assert.True(app.Run(() => Get(app, stand, "MailLists").AsArray().Count == 1, 5000));
        }

        [Fact]
        public void TheClockPageShowsTheControllersTimeSetsItAndLogsOut()
        {
            using var stand = new Stand();
            var app = StartOnIntranet(stand);
            var settings = OpenSettings(app);
            Assert.Equal(Text("SettingClock"), ((SettingsViewModel)settings.BindingContext).ClockSettingName);
            Tap<SettingsViewModel>(settings, v => v.PerformClockSetting);
            var clock = app.WaitForPage<ClockPage>();
            // The date shown comes from the controller's clock in the default seed.
            Assert.Equal(new DateTime(2024, 5, 1), InCells<DatePicker>(clock).Date);

            // The date and time are set directly on the pickers, then sent by the page's Done
            // item.
            InCells<DatePicker>(clock).Date = new DateTime(2025, 1, 2);
            InCells<TimePicker>(clock).Time = new TimeSpan(10, 30, 0);
            Done(clock);

            // Setting the clock ends at the login page and shows the restart message.
            app.WaitForPage<LoginPage>();
            Assert.Equal(Text("ControllerRestartMessage"), app.Alerts.Last().Message);
            var now = DateTime.Parse((string)Get(app, stand, "Clocks")["now"]);
            // The two-minute window allows for the controller's clock running on after it was set
            // to 10:30.
            Assert.InRange(now, new DateTime(2025, 1, 2, 10, 30, 0), new DateTime(2025, 1, 2, 10, 32, 0));
        }

        [Fact]
        public void TheTemperatureDisplayIsStoredAndShownInTheZoneListAndTheOperationPage()
        {
            using var stand = new Stand();
            var app = StartOnIntranet(stand);
            var settings = OpenSettings(app);
            Tap<SettingsViewModel>(settings, v => v.PerformTemperatureSetting);
            var page = app.WaitForPage<TemperaturePage>();
            // The second checkmark row is the display that the checks further down format with
            // TemperatureDisplay.FahrenheitOne.
            TapCell(Cells(page).OfType<CheckmarkBindableViewCell>().ElementAt(1));
            Done(page);
            app.WaitForPage<SettingsPage>();
            Assert.Equal("1" + Text("UnitFahrenheit"), ((SettingsViewModel)settings.BindingContext).Temperature.Value);

            // On a tablet the zone list shows the set temperatures beside the operation page.
            var again = app.Restart(TargetIdiom.Tablet);
            Assert.True(again.Run(() => again.App.MainPage is MasterPage));
            // The Master of the MasterPage is a NavigationPage whose current page is the zone
            // list.
            var zone = (ZonePage)((NavigationPage)((MasterPage)again.App.MainPage).Master).CurrentPage;
            Assert.True(again.Run(() => ((ZoneViewModel)zone.BindingContext).Items.Value?.Any() == true));
            var list = AppSession.Find<ListView>(zone);
            // A cell is made from the list's ItemTemplate and bound by hand to the unit with Id 1
            // in the first group, so its labels can be read.
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = list.ItemsSource.Cast<System.Collections.IEnumerable>().First().Cast<IndoorViewModel>().First(u => u.Id == 1);
            // The expected text for the label with Dt 118 is the value 118 converted by
            // ToFahrenheit and formatted with FahrenheitOne.
            var set = TemperatureUtility.ToFormattedString(118.ToFahrenheit(), TemperatureDisplay.FahrenheitOne);
            Assert.Equal(set, AppSession.Find<TemperatureStandardLabel>(cell.View, l => l.Dt == 118).Text);

            // Tapping group 0, row 0 opens the operation page, where the label with Dt 122 must
            // end with a space and the formatted value 122.
            list.NotifyRowTapped(0, 0, null);
            var air = TemperatureUtility.ToFormattedString(122.ToFahrenheit(), TemperatureDisplay.FahrenheitOne);
            Assert.True(again.Run(() => AppSession.Descendants(again.CurrentPage).OfType<TemperatureStandardLabel>().Any(l => l.Dt == 122 && l.Text.EndsWith(" " + air)), 5000));
        }

        [Fact]
        public void TheOutdoorModeShowsTheControllersSettingAndSavesAnother()
        {
            // A seed modeSetting of 1 must show as OnlyCool; choosing OnlyHeat then writes 2 back
            // to the controller.
            using var stand = new Stand(s => s["outOption"]["modeSetting"] = 1);
            var app = StartOnIntranet(stand);
            var settings = OpenSettings(app);
            var svm = (SettingsViewModel)settings.BindingContext;
            Assert.True(app.Run(() => svm.ModeSetting.Value == ModeSetting.OnlyCool));
            Tap<SettingsViewModel>(settings, v => v.PerformModeSetting);
            var page = app.WaitForPage<ModeSettingPage>();
            Assert.Equal(ModeSetting.OnlyCool, ((ModeSettingViewModel)page.BindingContext).SelectedItem.Value.Value);

            TapCell(Cells(page).First(c => ((CheckItemViewModel<ModeSetting>)c.BindingContext).Value == ModeSetting.OnlyHeat));
            Done(page);

            app.WaitForPage<SettingsPage>();
            Assert.Equal(ModeSetting.OnlyHeat, svm.ModeSetting.Value);
            Assert.Equal(2, (int)Get(app, stand, "OutOptions")["modeSetting"]);
        }

        [Fact]
        public void TheVersionPageShowsBothVersionsOpensTheLicencesAndUpdatesTheController()
        {
            using var stand = new Stand();
            // The static UpdateServer is pointed at the local controller so the update check and
            // the download go to it.
            Drivers.DownloadClient.UpdateServer = stand.Controller.BaseUri;
            var app = StartOnIntranet(stand);
            Tap<SettingsViewModel>(OpenSettings(app), v => v.PerformVersion);
            var version = app.WaitForPage<VersionPage>();
            var vm = (VersionViewModel)version.BindingContext;
            Assert.Equal("1.0.0", vm.ServerVersion.Value);
            // The client version is checked only for its three-number form.
            Assert.Matches(@"^\d+\.\d+\.\d+$", vm.ClientVersion.Value);
            Tap<VersionViewModel>(version, v => v.PerformEula);
            app.Await(app.WaitForPage<EulaPage>().Navigation.PopAsync());
            Tap<VersionViewModel>(app.WaitForPage<VersionPage>(), v => v.PerformLicense);
            app.Await(app.WaitForPage<LicensePage>().Navigation.PopAsync());

            Tap<VersionViewModel>(app.WaitForPage<VersionPage>(), v => v.PerformController);
            var page = app.WaitForPage<ControllerPage>();
            // CanUpdate turns true once the offer in the default seed has been read.
            Assert.True(app.Run(() => ((ControllerViewModel)page.BindingContext).CanUpdate));
            app.AnswerAlert(true);
            Tap<ControllerViewModel>(page, v => v.PerformUpdate);

            app.WaitForPage<LoginPage>();
            Assert.Equal(Text("ControllerRestartMessage"), app.Alerts.Last().Message);
            // The update stores the package under FileManager.Folder, and afterwards the
            // controller reports 1.1.0 in its token.
            Assert.Equal("stand-in update package 1.1.0", File.ReadAllText(Path.Combine(FileManager.Folder, "controller-1.1.0.pkg")));
            Assert.Equal("1.1.0", (string)Get(app, stand, "version"));
        }

        [Fact]
        public void WithNoUpdateOfferedTheControllerPageSaysSoAndRebootLogsOut()
        {
            // Removing the "update" node from the seed means no update is offered.
            using var stand = new Stand(s => s.AsObject().Remove("update"));
            Drivers.DownloadClient.UpdateServer = stand.Controller.BaseUri;
            var app = StartOnIntranet(stand);
            Tap<SettingsViewModel>(OpenSettings(app), v => v.PerformVersion);
            Tap<VersionViewModel>(app.WaitForPage<VersionPage>(), v => v.PerformController);
            var page = app.WaitForPage<ControllerPage>();
            // The condition is never true, so this just lets the app run for 1000 before CanUpdate
            // is read.
            app.Run(() => false, 1000);
            Assert.False(((ControllerViewModel)page.BindingContext).CanUpdate);
            Tap<ControllerViewModel>(page, v => v.PerformUpdate);
            app.Run(() => false, 500);
            // With no offer, tapping update raises no alert at all.
            Assert.Empty(app.Alerts);

            app.AnswerAlert(true);
            Tap<ControllerViewModel>(page, v => v.PerformReboot);
            app.WaitForPage<LoginPage>();
            // Rebooting shows exactly these two alerts, in this order.
            Assert.Equal(new[] { Text("RestartMessage"), Text("RestartAfterOneMinuteMessage") }, app.Alerts.Select(a => a.Message));
        }

        [Fact]
        public void TenTapsOnTheVersionAsTheSuperUserOpenTheCloudAddressPage()
        {
            // Seeds an extra user with level 1, which the test logs in as directly.
            using var stand = new Stand(s => s["users"].AsArray().Add(JsonNode.Parse(
                "{\"id\":\"5d2e7f10-1a2b-4c3d-9e8f-a0b1c2d3e4f5\",\"username\":\"LANTALIA\",\"password\":\"super0001\",\"level\":1}")));
            var app = AppSession.StartLoggedIn(stand.Controller, "LANTALIA", "super0001");
            var settings = OpenSettings(app);
            // The settings page shows an empty Username for this login.
            Assert.Equal(string.Empty, ((SettingsViewModel)settings.BindingContext).Username);
            Tap<SettingsViewModel>(settings, v => v.PerformVersion);
            var version = app.WaitForPage<VersionPage>();
            for (var i = 0; i < 10; i++)
            {
                // The page must still be VersionPage before each of the ten taps, and there is a
                // 50 pause between taps.
                Assert.Same(version, app.CurrentPage);
                Tap<VersionViewModel>(version, v => v.SecretCommand);
                app.Run(() => false, 50);
            }

            var secret = app.WaitForPage<SecretPage>();
            // The entry starts out holding the controller's base URI.
            Assert.Equal(stand.Controller.BaseUri, AppSession.Find<Entry>(secret).Text);
            AppSession.Tap(AppSession.Find<Button>(secret, b => b.Command == ((SecretViewModel)secret.BindingContext).PerformDefault));
            Done(secret);
            // After PerformDefault and Done, a fresh start reads the default internet address from
            // UserSetting.
            Assert.Equal("control-interface.example", app.Restart().Resolve<UserSetting>().InternetAddress);
        }

        [Fact]
        public void TheInformationCellHandsTheHelpAddressToTheLauncher()
        {
            using var stand = new Stand();
            var app = AppSession.StartLoggedIn(stand.Controller);
            var settings = OpenSettings(app);
            // The yes answer is queued before the tap; the help URI from resources must be opened
            // exactly once.
            app.AnswerAlert(true);
            Tap<SettingsViewModel>(settings, v => v.PerformHelp);
            Assert.True(app.Run(() => Forms.Headless.Headless.OpenedUris.Count > 0));
            Assert.Equal(new Uri(Text("InfomationUrl")), Forms.Headless.Headless.OpenedUris.Single());
        }

        [Fact]
        public void AUserOrAnInternetLoginMayNotOpenTheClockModeAlarmChangesOrControllerActions()
        {
            using var stand = new Stand();
            // Runs the same checks for an intranet login with a user account and for
            // StartLoggedIn's login.
            foreach (var start in new Func<AppSession>[] { () => StartOnIntranet(stand, "user0001", "userpass1"), () => AppSession.StartLoggedIn(stand.Controller) })
            {
                var app = start();
                var account = app.Resolve<UserAccount>();
                var settings = OpenSettings(app);
                var vm = (SettingsViewModel)settings.BindingContext;
                // On the intranet the clock row is titled SettingClock; otherwise it is titled
                // Cloud.
                Assert.Equal(Text(account.NetworkArea == NetworkArea.Intranet ? "SettingClock" : "Cloud"), vm.ClockSettingName);
                Assert.False(vm.PerformClockSetting.CanExecute() || vm.PerformModeSetting.CanExecute());
                // Temperature, version and the alarm menu stay open to these logins, but inside
                // the alarm menu only the history is.
                Assert.True(vm.PerformTemperatureSetting.CanExecute() && vm.PerformVersion.CanExecute() && vm.PerformAlarm.CanExecute());

                Tap<SettingsViewModel>(settings, v => v.PerformAlarm);
                var alarm = (AlarmViewModel)app.WaitForPage<AlarmPage>().BindingContext;
                Assert.True(alarm.PerformHistory.CanExecute());
                Assert.False(alarm.PerformHistoryReset.CanExecute() || alarm.PerformMail.CanExecute());
                Assert.False(account.AllowSoftwareUpdate() || account.AllowReboot());
            }
        }

        [Fact]
        public void AControllerRecordIsShownOnceWhateverTheMaps()
        {
            using var stand = new Stand(s =>
            {
                // An empty acMaps means the record can match no unit on any map, yet it must still
                // appear once.
                s["acMaps"] = new JsonArray();
                s["histories"].AsArray().Add(JsonNode.Parse(ControllerRecord));
            });
            var app = AppSession.StartLoggedIn(stand.Controller);
            app.WaitForPage<ZonePage>();
            var alarm = app.Resolve<Alarm>();

            // Alarm.Load is called directly after the zone page is shown, and the histories are
            // read from the service.
            app.Await(alarm.Load());

            var record = Assert.Single(alarm.Histories);
            Assert.Equal(("-", "-", "C1"), (record.Area, record.Unit, record.Code));
        }

        [Fact]
        public void TheMailListHoldsAtMostFiveAddressesAndNoneTwice()
        {
            using var stand = new Stand(s => s["mailLists"] = new JsonArray(Enumerable.Range(1, 5)
                .Select(i => (JsonNode)new JsonObject { ["id"] = i, ["address"] = $"a{i}@example.com" }).ToArray()));
            var app = StartOnIntranet(stand);
            var list = OpenMailList(app);
            var vm = (AlarmMailListViewModel)list.BindingContext;
            Assert.True(app.Run(() => vm.Addresses.Count == 5));
            // With five addresses, adding is disabled.
            Assert.False(vm.PerformAdd.CanExecute());

            app.AnswerAlert(true);
            // The delete is executed on the fifth address with its confirmation already answered,
            // after which adding is allowed again.
            vm.PerformDelete.Execute(vm.Addresses[4]);
            Assert.True(app.Run(() => vm.PerformAdd.CanExecute()));
            AppSession.Tap(AppSession.Find<Controls.ImageButton>(Cells(list).OfType<AddButtonViewCell>().First()));
            var setting = EnterAddress(app, "a1@example.com");
            // More than one alert is expected because the first was the delete confirmation; the
            // duplicate a1 address is refused and its page stays current.
            Assert.True(app.Run(() => app.Alerts.Count > 1));
            Assert.Equal(Text("AlarmMailDupulicateedErrorMessage"), app.Alerts.Last().Message);
            Assert.Same(setting, app.CurrentPage);
        }
    }
}
