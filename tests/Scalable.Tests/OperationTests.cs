/*
 * Drives the whole Xamarin.Forms app through AppSession against a controller started by
 * StandIn.Start, and then checks what the controller holds. A Session logs the app in and also
 * keeps its own HttpClient with a separate token, so a test can read a unit's JSON or change it
 * the way another client would. The helpers find views in the page tree, tap them, select table
 * rows and press toolbar items. After each action they pump the app for a short time so that
 * commands and bindings can run. The last pure unit test swaps in Recorder for the operation
 * service, to see the DTO an IndoorUnit builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Models;
using Scalable.Services;
using Scalable.Tests.Support;
using Scalable.ViewModels;
using Scalable.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using C = Scalable.Controls;

namespace Scalable.Tests
{
    public class OperationTests
    {
        /// <summary>A stand-in, the app logged in to it and another client of it (its own token).</summary>
        private sealed class Session : IDisposable
        {
            /// <summary>
            /// Taken first and disposed last, after the controller has stopped.
            /// </summary>
            private readonly IDisposable scope = AppSession.Scope();
            private readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            private readonly Controller.Running controller;

            /// <summary>
            /// The edit callback changes the controller's starting JSON state. The idiom picks the
            /// phone or tablet layout the app starts in.
            /// </summary>
            public Session(Action<JsonNode> edit = null, TargetIdiom idiom = TargetIdiom.Phone)
            {
                controller = StandIn.Start(edit);
                // The trailing slash makes the relative "Token" and "api/v1/..." URIs resolve
                // under BaseUri, not in place of its last segment.
                http.BaseAddress = new Uri(controller.BaseUri + "/");
                var token = http.PostAsync("Token", new StringContent("grant_type=password&username=admin001&password=adminpass1",
                    Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
                // This bearer token belongs to the test's own client. The app logs in separately
                // in the next step.
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", (string)JsonNode.Parse(token)["access_token"]);
                App = AppSession.StartLoggedIn(controller, idiom: idiom);
            }

            public AppSession App { get; }

            /// <summary>
            /// Reads the controller's current JSON for one unit, as seen from outside the app.
            /// </summary>
            public JsonNode Unit(int id) => JsonNode.Parse(http.GetStringAsync($"api/v1/AcUnits/{id}").Result);

            // Pumps until the unit matches, then a little more: the app's own request ends first.
            public bool Shows(int id, Func<JsonNode, bool> match) => App.Run(() => match(Unit(id)), 5000) && !App.Run(() => false, 300);

            /// <summary>
            /// Sends a partial JSON update as another client would. EnsureSuccessStatusCode makes a
            /// refused change fail the test.
            /// </summary>
            public void Put(int id, string json) => http.PutAsync($"api/v1/AcUnits/{id}", new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();

            public void Dispose() { controller.Dispose(); scope.Dispose(); }
        }

        /// <summary>
        /// Because Recorder lists IOperationService again, calls through that interface reach the
        /// hiding SendOperation below. That method records the DTO in place of the base method,
        /// which was given nulls.
        /// </summary>
        private sealed class Recorder : OperationService, IOperationService
        {
            public Recorder() : base(null, null) { }
            public List<AcUnitDto> Sent { get; } = new List<AcUnitDto>();
            public new Task SendOperation(AcUnitDto dto) { Sent.Add(dto); return Task.CompletedTask; }
        }

        /// <summary>
        /// Copies each top-level key of the JSON onto the first acUnits entry. DeepClone is needed
        /// because a JsonNode that already has a parent cannot be attached to another one.
        /// </summary>
        private static Action<JsonNode> Unit1(string json) => state =>
        {
            foreach (var (key, value) in JsonNode.Parse(json).AsObject())
                state["acUnits"][0][key] = value.DeepClone();
        };

        /// <summary>
        /// Reads the app's resource string by key, so alert checks follow whatever text the
        /// resources hold.
        /// </summary>
        private static string Text(string key) => new System.Resources.ResourceManager("Scalable.Resx.AppResources", typeof(App).Assembly).GetString(key);

        private static T Find<T>(Element root, Func<T, bool> match = null) where T : Element => AppSession.Find(root, match);

        private static ZoneViewModel.Area[] Zones(AppSession app, ZonePage page)
        {
            var list = Find<ListView>(page);
            // Waits until both zones of the controller's data are listed before reading them.
            app.Run(() => (list.ItemsSource as IEnumerable<object>)?.Count() == 2);
            return list.ItemsSource.Cast<ZoneViewModel.Area>().ToArray();
        }

        private static (OperationPage, IndoorViewModel) Open(AppSession app, ZonePage zone)
        {
            Zones(app, zone);
            // Taps the first row of the first group, then returns the OperationPage that opens and
            // the indoor unit it selected.
            Find<ListView>(zone).NotifyRowTapped(0, 0);
            var page = app.WaitForPage<OperationPage>();
            return (page, ((OperationViewModel)page.BindingContext).SelectedIndoor.Value);
        }

        /// <summary>
        /// The 200 ms pump that follows gives the tap's command and bindings time to run.
        /// </summary>
        private static void Tap(AppSession app, View view) { AppSession.Tap(view); app.Run(() => false, 200); }

        private static void Mode(AppSession app, Page page, RunMode mode) => Tap(app, Find<C.RadioButton>(Find<C.ModeSymbol>(page, m => m.Mode == mode)));

        /// <summary>
        /// Buttons are matched by the identity of their bound command, not by their text.
        /// </summary>
        private static C.OperationButton Button(Page page, object command) => Find<C.OperationButton>(page, b => b.Command == command);

        private static void Tool(Page page, string text) => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate();

        private static void Row(AppSession app, Func<Cell, bool> match)
        {
            // Selects a cell through the table's model, as a user tap would, and then pumps the
            // app.
            var table = Find<TableView>(app.CurrentPage);
            ((ITableViewController)table).Model.RowSelected(table.Root.SelectMany(s => s).First(match));
            app.Run(() => false, 200);
        }

        private static Func<Cell, bool> Runs(object command) => c => (c as C.CommandBindableViewCell)?.Command == command;

        private static Func<Cell, bool> Edits(string name) => c => (c as C.CommandBindableViewCell)?.CommandParameter as string == name;

        private static Func<Cell, bool> Checks<T>(T value) => c => c.BindingContext is CheckItemViewModel<T> item && Equals(item.Value, value);

        /// <summary>
        /// Presses the first toolbar item of the current page, the one these tests use as Done, and
        /// pumps 300 ms.
        /// </summary>
        private static void Done(AppSession app) { ((IMenuItemController)app.CurrentPage.ToolbarItems[0]).Activate(); app.Run(() => false, 300); }

        private static OtherSettingViewModel Settings(AppSession app)
        {
            // Opens the first unit from the zone list, then its settings page through the
            // "Setting" toolbar item.
            Tool(Open(app, app.WaitForPage<ZonePage>()).Item1, "Setting");
            return (OtherSettingViewModel)app.WaitForPage<OtherSettingPage>().BindingContext;
        }

        /// <summary>
        /// Opens a setting's row, selects one value on the page that follows, and confirms it.
        /// </summary>
        private static void Choose(AppSession app, object command, Func<Cell, bool> row) { Row(app, Runs(command)); Row(app, row); Done(app); }

        private static void Pick(AppSession app, int dt) { Find<C.PickerView>(app.WaitForPage<TemperatureRangeEditPage>()).SelectedValue = dt; Done(app); }

        [Fact]
        public void TheZoneListShowsTheUnitsUnderTheirZonesWithTheirState()
        {
            using var s = new Session();
            var zones = Zones(s.App, s.App.WaitForPage<ZonePage>());

            Assert.Equal(new[] { "East Zone", "West Zone" }, zones.Select(z => z.Name));
            Assert.Equal(new[] { "Room 101", "Room 102" }, zones[0].Select(u => u.Name));
            var (r101, r102, r201) = (zones[0][0], zones[0][1], zones[1][0]);
            // These values come from the controller's default data: Room 101 runs in Cool, set to
            // 118, with an air reading of 122.
            Assert.Equal((true, RunMode.Cool, 118, 122), (r101.IsDrive.Value, r101.Mode.Value, r101.SetTemperature.Value, r101.AirTemperature.Value));
            Assert.Equal((false, true, true, "E9"), (r102.IsDrive.Value, r102.FilterSign.Value, r201.HasAlarm.Value, r201.AlarmCode.Value));
            // East Zone counts as driven even though Room 102 in it is stopped.
            Assert.True(zones[0].IsDrive.Value);
        }

        [Fact]
        public void TheCheckBoxesOfAUnitAndOfAZoneSwitchTheUnits()
        {
            using var s = new Session();
            var page = s.App.WaitForPage<ZonePage>();
            Zones(s.App, page);
            var items = ((ITemplatedItemsView<Cell>)Find<ListView>(page)).TemplatedItems;

            // Item 1 of group 0 is Room 102. Ticking its box makes the controller report onOff 3
            // for unit 2.
            AppSession.Tap(Find<C.CheckBox>(((ViewCell)items.GetGroup(0)[1]).View));
            Assert.True(s.Shows(2, u => (int)u["onOff"] == 3));

            // The box in the West Zone group header switches both of its units, 3 and 4, to onOff
            // 2.
            AppSession.Tap(Find<C.CheckBox>(((ViewCell)items.GetGroup(1).HeaderContent).View));
            Assert.True(s.Shows(3, u => (int)u["onOff"] == 2) && s.Shows(4, u => (int)u["onOff"] == 2));
        }

        [Theory]
        [InlineData(TargetIdiom.Phone)]
        [InlineData(TargetIdiom.Tablet)]
        public void TheOperationPageSendsWhatChangedAndResetsTheSigns(TargetIdiom idiom)
        {
            // Gives unit 1 the allowed modes, set points, filter sign and alarm that the steps
            // below rely on.
            using var s = new Session(Unit1("{\"modePropriety\":47,\"addFunc\":16,\"autoCoolTemperature\":120,\"autoHeatTemperature\":112,\"filterSign\":true,\"alarm\":\"A1\"}"), idiom);
            var app = s.App;
            // On a tablet, the zone list is the current page of the master beside the
            // OperationPage, not a page of its own.
            var zone = idiom == TargetIdiom.Phone ? app.WaitForPage<ZonePage>()
                : (ZonePage)((NavigationPage)((MasterPage)app.WaitForPage<OperationPage>().Parent.Parent).Master).CurrentPage;
            var (page, unit) = Open(app, zone);
            Assert.Equal("East Zone:Room 101", page.Title);

            Mode(app, page, RunMode.Heat);
            Find<C.TemperatureListView>(page).OnDrag(0, 30);
            Tap(app, Find<C.ImageButton>(Find<C.FanSpeedSwitch>(page)));
            Tap(app, Find<C.CheckBox>(page, c => !c.IsChecked && c.Parent is Grid g && g.Parent is ContentView));
            // The speed is read after the fan tap, so the test compares against whatever value
            // that tap produced.
            var speed = unit.Speed.Value;
            Tap(app, Button(page, unit.PerformSendSettings));
            Assert.True(s.Shows(1, u => (int)u["mode"] == 1));
            var sent = s.Unit(1);
            // The drag gives 116 as the heat temperature. The speed goes out in the heat field
            // because the mode is Heat.
            Assert.Equal((116, (int)speed, 1), ((int)sent["heatTemperature"], (int)sent["heatSpeed"], (int)sent["inhibit"]));

            Mode(app, page, RunMode.Auto_Cool);
            Assert.True(unit.IsDualSetPoint.Value);
            AppSession.Descendants(Find<C.DualTemperatureListView>(page)).OfType<C.TemperatureListView>().Last().OnDrag(0, 30);
            Assert.True(app.Run(() => unit.AutoCoolSetTemperature.Value == 122));
            Tap(app, Button(page, unit.PerformDiscard));
            // Discard brings back both the mode and the auto-cool value that were last sent, 120,
            // and drops the drag to 122.
            Assert.Equal((RunMode.Heat, 120), (unit.Mode.Value, unit.AutoCoolSetTemperature.Value));

            Tap(app, Find<C.ImageButton>(page, b => b.Command == unit.PerformSendFilterSignReset));
            Tap(app, Find<C.ImageButton>(page, b => b.Command == unit.PerformSendAlarmReset));
            // Each reset button sends at once: the controller clears the filter sign and drops the
            // alarm.
            Assert.True(s.Shows(1, u => (bool)u["filterSign"] == false && u["alarm"] == null));

            Tool(page, "Locking");
            Assert.True(app.Run(() => unit.IsLocking.Value));
            // The air temperature changed by another client shows only after Refresh.
            s.Put(1, "{\"airTemperature\":126}");
            Tool(page, "Refresh");
            Assert.True(app.Run(() => unit.AirTemperature.Value == 126));
        }

        [Fact]
        public void OtherSettingsAreKeptUntilDoneSendsThemAll()
        {
            using var s = new Session(Unit1("{\"addFunc\":11,\"ventilationMode\":1,\"ventilation\":true}"));
            var app = s.App;
            var settings = Settings(app);
            // Forced thermo-off reset is sent at once, unlike the other settings below.
            Row(app, Runs(settings.PerformForcedThermoOffReset));
            Assert.True(s.Shows(1, u => (bool?)u["forcedThermoOffReset"] == true));

            Choose(app, settings.PerformEcoTemperatureShift, Checks(true));
            Choose(app, settings.PerformSaveSetting, Checks(Save.X));
            Row(app, Runs(settings.PerformVentilationMode));
            Row(app, Runs(((VentilationViewModel)app.WaitForPage<VentilationPage>().BindingContext).PerformModeSetting));
            app.WaitForPage<VentilationModePage>();
            Row(app, Checks(VentilationMode.HeatExchange));
            // These two Done presses back out of the ventilation mode page and then the
            // ventilation page.
            Done(app);
            Done(app);
            Row(app, Runs(settings.PerformTemperatureRange));
            Row(app, Edits("CoolMaxTemperature"));
            Pick(app, 126);
            Done(app);
            Choose(app, settings.PerformSoftCool, Checks(true));
            // "save" still reads 0 at the controller, so every choice so far has been kept in the
            // app.
            Assert.Equal(0, (int)s.Unit(1)["save"]);

            // Done on the settings page sends all the kept choices together.
            Done(app);
            Assert.True(s.Shows(1, u => (bool?)u["ecoTemperatureShift"] == true));
            var sent = s.Unit(1);
            Assert.Equal((1, 2, 126, true), ((int)sent["save"], (int)sent["ventilationMode"], (int)sent["coolMaxValue"], (bool)sent["softCool"]));
        }

        [Fact]
        public void ChangesMadeByAnotherClientReachTheOpenListAndOperationPage()
        {
            using var s = new Session();
            var zone = s.App.WaitForPage<ZonePage>();
            var room102 = Zones(s.App, zone)[0].Last();

            s.Put(2, "{\"onOff\":\"On\",\"alarm\":\"P4\"}");
            Assert.True(s.App.Run(() => room102.IsDrive.Value && room102.AlarmCode.Value == "P4", 5000));

            var (page, unit) = Open(s.App, zone);
            s.Put(1, "{\"coolTemperature\":124,\"coolSpeed\":\"HH\"}");
            Assert.True(s.App.Run(() => Find<C.TemperatureListView>(page).SelectedValue == 124 && unit.Speed.Value == FanSpeed.HH, 5000));

            foreach (var mode in new[] { RunMode.Auto_Cool, RunMode.NoUse, RunMode.Cool })
            {
                s.Put(1, $"{{\"mode\":\"{mode}\"}}");
                Assert.True(s.App.Run(() => unit.Mode.Value == mode, 5000));
            }
            Assert.Equal("Detail_HeatOff_ic.png", Find<C.RadioButton>(Find<C.ModeSymbol>(page, m => m.Mode == RunMode.Heat)).UncheckedImage.File);
        }

        [Fact]
        public void AnOperationSendsOnlyWhatChangedAndNotChangeSendsNothing()
        {
            var service = new Recorder();
            // Built straight from DTOs with Recorder, so no controller or UI is involved.
            var unit = new IndoorUnit(new AcMapDto { Id = 7, Zone = new Zone[0] }, service);
            unit.Update(new AcUnitDto { OnOff = RunStop.On, Mode = RunMode.Cool, CoolTemperature = 118, HeatTemperature = 114,
                CoolMinValue = 106, CoolMaxValue = 130, HeatMinValue = 102, HeatMaxValue = 130, CoolSpeed = FanSpeed.H }, true);

            unit.Status.Mode = RunMode.Heat;
            unit.Status.SetTemperature = 116;
            // The unit changes mode to Heat and its set temperature to 116, then sends. The later
            // IsDrive change is discarded and never sent.
            unit.SendOperation().Wait();
            unit.Status.IsDrive = false;
            unit.Discard();

            var sent = Assert.Single(service.Sent);
            Assert.Equal((7, RunMode.Heat, 116), (sent.Id, sent.Mode, sent.HeatTemperature));
            // The five fields left unchanged go out as null, which is what new object[5] holds.
            Assert.Equal(new object[5], new object[] { sent.OnOff, sent.CoolTemperature, sent.CoolSpeed, sent.HeatSpeed, sent.Inhibit });
            // Discard brings IsDrive back to true, the value given by Update.
            Assert.True(unit.Status.IsDrive);
        }

        [Fact]
        public void AModeTheUnitDoesNotAllowIsRefusedUntilTheControllerAllowsIt()
        {
            using var s = new Session();
            var (page, unit) = Open(s.App, s.App.WaitForPage<ZonePage>());

            Mode(s.App, page, RunMode.Heat);
            Tap(s.App, Button(page, unit.PerformSendSettings));
            // Unit 1's default data does not allow Heat, so sending raises one alert and the
            // controller keeps mode 2.
            Assert.True(s.App.Run(() => s.App.Alerts.Count == 1));
            Assert.Equal(Text("UnavailableFunctionErrorMessage"), s.App.Alerts[0].Message);
            Assert.Equal(2, (int)s.Unit(1)["mode"]);

            s.Put(1, "{\"modePropriety\":47}");
            // Once another client allows Heat, the same send goes through.
            Assert.True(s.App.Run(() => unit.ModePropriety.Value.HasFlag(RunModeProprieties.Heat), 5000));
            Tap(s.App, Button(page, unit.PerformSendSettings));
            Assert.True(s.Shows(1, u => (int)u["mode"] == 1));
        }

        [Fact]
        public void TheRangeEditOffersEighteenToTwentyNineAndARangeMustRiseFromMinToMax()
        {
            using var s = new Session();
            var app = s.App;
            Row(app, Runs(Settings(app).PerformTemperatureRange));

            Row(app, Edits("CoolMinTemperature"));
            var items = ((TemperatureRangeEditViewModel)app.WaitForPage<TemperatureRangeEditPage>().BindingContext).SelectableTemperatures.Value;
            // Twelve values, from 128 down to 106 in steps of 2.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => 128 - 2 * i), items.Select(t => t.Value));
            Pick(app, 128);
            Row(app, Edits("CoolMaxTemperature"));
            // A maximum of 116 below the chosen minimum of 128 is refused on Done, and the range
            // page stays open.
            Pick(app, 116);
            Done(app);
            Assert.True(app.Run(() => app.Alerts.Count == 1));
            Assert.Equal(Text("InputIncorrectValueMessage"), app.Alerts[0].Message);
            Assert.IsType<TemperatureRangePage>(app.CurrentPage);

            Row(app, Edits("CoolMinTemperature"));
            Pick(app, 110);
            Done(app);
            Done(app);
            Assert.True(s.Shows(1, u => (int)u["coolMaxValue"] == 116));
            var sent = s.Unit(1);
            // The cool temperature comes back as 116, the new maximum, where Room 101 was set to
            // 118 in Cool before.
            Assert.Equal((110, 116), ((int)sent["coolMinValue"], (int)sent["coolTemperature"]));
        }

        [Fact]
        public void BackFromTheOtherSettingsDiscardsTheirEdits()
        {
            using var s = new Session();
            var vm = Settings(s.App);
            Choose(s.App, vm.PerformEcoTemperatureShift, Checks(true));
            Assert.True(vm.SelectedIndoor.Value.EcoTemperatureShift.Value);

            ((NavigationPage)s.App.CurrentPage.Parent).SendBackButtonPressed();

            // Going back discards the eco shift in the app, and nothing about it reaches the
            // controller.
            Assert.True(s.App.Run(() => s.App.CurrentPage is OperationPage && !vm.SelectedIndoor.Value.EcoTemperatureShift.Value));
            Assert.Null(s.Unit(1)["ecoTemperatureShift"]);

            Tool(s.App.CurrentPage, "Setting");
            vm = (OtherSettingViewModel)s.App.WaitForPage<OtherSettingPage>().BindingContext;
            Row(s.App, Runs(vm.PerformTemperatureRange));
            Row(s.App, Edits("CoolMaxTemperature"));
            Pick(s.App, 126);
            Done(s.App);
            Done(s.App);
            Assert.True(s.Shows(1, u => (int?)u["coolMaxValue"] == 126));
            // A later send of the range still leaves out the discarded eco shift.
            Assert.Null(s.Unit(1)["ecoTemperatureShift"]);
        }
    }
}
