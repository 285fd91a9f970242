/*
 * The tests drive the schedule screens of an app logged in on the intranet and check both the view
 * models and the records the controller holds. StartOnIntranet logs in on a first session and
 * restarts, and OpenSchedules then walks from the zone list to the schedule list. The small
 * helpers act on the current page: they tap table rows, pick values, open sub-pages and press the
 * single Done item, and each page-changing step waits for the page to change. Get reads the
 * controller's records over REST, so the tests can confirm what was sent. The UTC test runs
 * without the UI and sets the process time zone, restoring it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Windows.Input;
using Scalable.Dtos;
using Scalable.Models;
using Scalable.Tests.Support;
using Scalable.ViewModels;
using Scalable.Views;
using Xamarin.Forms;
using Xunit;
using C = Scalable.Controls;

namespace Scalable.Tests
{
    public class ScheduleTests
    {
        private static JsonNode Get(Controller.Running controller, string path)
        {
            // The trailing slash on BaseAddress makes the relative paths "Token" and "api/v1/..."
            // append to the base URI instead of replacing its last segment.
            using var http = new HttpClient { BaseAddress = new Uri(controller.BaseUri + "/") };
            var token = http.PostAsync("Token", new StringContent("grant_type=password&username=admin001&password=adminpass1",
                Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", (string)JsonNode.Parse(token)["access_token"]);
            return JsonNode.Parse(http.GetStringAsync("api/v1/" + path).Result);
        }

        /// <summary>Started again after a login on the intranet: schedules are edited only there.</summary>
        private static AppSession StartOnIntranet(Controller.Running controller, TargetIdiom idiom = TargetIdiom.Phone)
        {
            var first = AppSession.Start();
            first.Resolve<UserSetting>().SavePrivacyConsent(true);
            // The intranet login is made on a first session and the app is restarted with the
            // wanted idiom, so the kept login opens the first page without a login screen.
            first.Await(first.Resolve<UserAccount>().LoginNew(NetworkArea.Intranet, new Destination(controller.BaseUri), "admin001", "adminpass1"));
            var app = first.Restart(idiom);
            // On a phone the start page is ZonePage, and on a tablet it is OperationPage.
            if (idiom == TargetIdiom.Phone)
                app.WaitForPage<ZonePage>();
            else
                app.WaitForPage<OperationPage>();
            return app;
        }

        /// <summary>Taps Room 101 on the zone list (beside the operation page on a tablet), then the operation page's "Schedule".</summary>
        private static ScheduleSelectViewModel OpenSchedules(AppSession app)
        {
            // On a phone the zone list is the current page. On a tablet it is found inside the
            // MasterPage two parents up, as the current page of its Master NavigationPage.
            if ((app.CurrentPage as ZonePage ?? ((app.CurrentPage.Parent?.Parent as MasterPage)?.Master as NavigationPage)?.CurrentPage) is ZonePage zone)
            {
                // Row 0 is tapped only after the list holds its two items.
                app.Run(() => ((ZoneViewModel)zone.BindingContext).Items.Value?.Count() == 2);
                AppSession.Find<ListView>(zone).NotifyRowTapped(0, 0, null);
            }
            ((IMenuItemController)app.WaitForPage<OperationPage>().ToolbarItems.First(t => t.Text == "Schedule")).Activate();
            var vm = (ScheduleSelectViewModel)app.WaitForPage<ScheduleSelectForAndroidPage>().BindingContext;
            // More than one item means the schedules have loaded beside the None entry.
            app.Run(() => vm.Items.Count > 1);
            return vm;
        }

        /// <summary>
        /// Flattens every section of the current page's TableView into a single sequence of cells.
        /// </summary>
        private static IEnumerable<Cell> Rows(AppSession app) => AppSession.Find<TableView>(app.CurrentPage).Root.SelectMany(s => s);

        /// <summary>
        /// Selects the first matching row through the table's model, which is how a user's tap
        /// reaches the row's handlers.
        /// </summary>
        private static void TapRow(AppSession app, Func<Cell, bool> match)
            => ((ITableViewController)AppSession.Find<TableView>(app.CurrentPage)).Model.RowSelected(Rows(app).First(match));

        /// <summary>
        /// Finds the first ButtonBase with the given command inside any ViewCell of the table and
        /// taps it.
        /// </summary>
        private static void TapInRow(AppSession app, ICommand command)
            => AppSession.Tap(Rows(app).OfType<ViewCell>().SelectMany(c => AppSession.Descendants(c.View)).OfType<C.ButtonBase>().First(b => b.Command == command));

        /// <summary>
        /// Matches the row whose binding context has a Value property equal to value. Rows without
        /// such a property give null and are passed over.
        /// </summary>
        private static void Pick(AppSession app, object value)
            => TapRow(app, c => value.Equals(c.BindingContext?.GetType().GetProperty("Value")?.GetValue(c.BindingContext)));

        /// <summary>
        /// Returns only after the tap has moved the app to another page.
        /// </summary>
        private static void Open(AppSession app, ICommand command)
        {
            var from = app.CurrentPage;
            TapRow(app, c => c is C.CommandBindableViewCell b && b.Command == command);
            app.Run(() => app.CurrentPage != from);
        }

        /// <summary>
        /// Single throws unless the page has exactly one toolbar item.
        /// </summary>
        private static void Done(AppSession app)
        {
            var from = app.CurrentPage;
            ((IMenuItemController)from.ToolbarItems.Single()).Activate();
            app.Run(() => app.CurrentPage != from);
        }

        private static T Vm<T>(AppSession app) => (T)app.CurrentPage.BindingContext;

        /// <summary>
        /// The RadioButtonListView holds its ListView as Content, and its rows are tapped by index.
        /// </summary>
        private static void Tick(AppSession app, int row)
            => ((ListView)AppSession.Find<C.RadioButtonListView>(app.CurrentPage).Content).NotifyRowTapped(row, null);

        /// <summary>
        /// The name is inserted into the JSON unescaped, so it must not contain quotes.
        /// </summary>
        private static void AddSchedule(JsonNode state, int id, string name)
            => state["masterSchedules"].AsArray().Add(JsonNode.Parse($"{{\"id\":{id},\"name\":\"{name}\"}}"));

        [Fact]
        public void TheUnitsScheduleListShowsNoneFirstAndTickingAnotherOrNoneAssignsIt()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start(s => AddSchedule(s, 2, "Holidays"));
            var app = StartOnIntranet(controller);
            var vm = OpenSchedules(app);
            // None always comes first, ahead of the schedules in their stored order. The seeded
            // Weekdays schedule starts as the assigned one.
            Assert.Equal(new[] { "None", "Weekdays", "Holidays" }, vm.Items.Select(i => i.Name.Value));
            Assert.Equal(new[] { false, true, false }, vm.Items.Select(i => i.IsAssigned.Value));

            Tick(app, 2);
            Assert.Equal(new[] { false, false, true }, vm.Items.Select(i => i.IsAssigned.Value));
            // Ticking row 2 assigns Holidays, id 2, and also turns the schedule on for assignment
            // 1.
            Assert.True(app.Run(() => Get(controller, "ScheduleAssigns/1") is var a && (int?)a["masterScheduleId"] == 2 && (bool)a["masterScheduleEnable"]));

            Tick(app, 0);
            // Ticking None clears the schedule id both on the assignment and on the unit.
            Assert.True(app.Run(() => Get(controller, "ScheduleAssigns/1")["masterScheduleId"] == null));
            Assert.Null(Get(controller, "AcUnits/1")["masterScheduleId"]);
            Assert.False(vm.Items[0].IsEditable);
            app.Await(vm.PerformBack.ExecuteAsync());
            vm = OpenSchedules(app);
            // Leaving and reopening the list must show None ticked, read back from the controller.
            Assert.Equal(new[] { true, false, false }, vm.Items.Select(i => i.IsAssigned.Value));
        }

        [Fact]
        public void AScheduleIsCreatedRenamedAndDeletedWithinTheLimitOfRows()
        {
            using var scope = AppSession.Scope();
            // Ids 2 to 31 add 30 schedules to the seeded one. With None that makes 32 items, and
            // one more reaches the limit of 33 rows.
            using var controller = StandIn.Start(s => { for (var id = 2; id <= 31; id++) AddSchedule(s, id, "S" + id); });
            var app = StartOnIntranet(controller);
            var vm = OpenSchedules(app);
            // Reads the name of the controller's last schedule.
            string Last() => (string)Get(controller, "MasterSchedules").AsArray().Last()["name"];
            // Enters the name on the edit page, saves, and waits until the list shows it.
            void Name(string name)
            {
                var edit = app.WaitForPage<ScheduleEditPage>();
                AppSession.Find<Entry>(edit).Text = name;
                ((IMenuItemController)edit.ToolbarItems.Single()).Activate();
                app.WaitForPage<ScheduleSelectForAndroidPage>();
                app.Run(() => vm.Items.Any(i => i.Name.Value == name));
            }
            app.Run(() => vm.Items.Count == 32);

            AppSession.Tap(AppSession.Find<C.LabelButton>(app.CurrentPage, b => b.Command == vm.PerformAdd));
            Name("Night");
            Assert.Equal(("Night", "Night", 33), (vm.Items.Last().Name.Value, Last(), vm.Items.Count));
            // At 33 rows adding must be disabled.
            Assert.False(vm.PerformAdd.CanExecute());

            vm.PerformEdit.Execute(vm.Items.Last());
            Assert.Equal("Night", ((ScheduleEditViewModel)app.WaitForPage<ScheduleEditPage>().BindingContext).Name.Value);
            Name("Late");
            Assert.Equal("Late", Last());

            // The answer is queued before the delete command so its confirmation is accepted.
            app.AnswerAlert(true);
            vm.PerformDelete.Execute(vm.Items.Last());
            // Deleting brings back 32 rows and leaves S31 last, which enables adding again.
            Assert.True(app.Run(() => Last() == "S31" && vm.Items.Count == 32));
            Assert.DoesNotContain(vm.Items, i => i.Name.Value == "Late");
            Assert.True(vm.PerformAdd.CanExecute());
        }

        [Fact]
        public void APatternIsAddedWithEverySettingEditedDeletedAndTheScheduleSwitchedOff()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var app = StartOnIntranet(controller);
            var select = OpenSchedules(app);
            // Reads the weekly patterns of the first schedule on the controller.
            JsonArray Weeklies() => Get(controller, "MasterSchedules")[0]["weeklies"].AsArray();
            select.PerformView.Execute(select.Items[1]);
            var page = app.WaitForPage<PatternViewForPhonePage>();
            var vm = (PatternViewForPhoneViewModel)page.BindingContext;
            // A pattern ending at hour 24 is expected among the loaded ones.
            Assert.Contains(vm.SelectedAssignable.Value.Patterns.Value, e => e.EndTime == 24);

            AppSession.Tap(AppSession.Find<C.ImageButton>(page, b => b.Command == vm.PerformAdd));
            var s = (PatternSettingViewModel)app.WaitForPage<PatternSettingPage>().BindingContext;
            Open(app, s.PerformDayOfScheduleSetting); Pick(app, DayOfSchedule.Tuesday); Done(app);
            Open(app, s.PerformTimeSetting); Vm<PatternTimeViewModel>(app).Time.Value = new TimeSpan(7, 30, 0); Done(app);
            Open(app, s.PerformOnOffSetting); Pick(app, PatternRunStop.On); Done(app);
            Open(app, s.PerformModeSetting); Pick(app, PatternRunMode.Heat); Done(app);
            // The fourth of the selectable temperatures is chosen, and its value is checked in the
            // JSON below.
            Open(app, s.PerformTemperatureSetting); var t = Vm<PatternTemperatureViewModel>(app); t.SetTemperature.Value = t.SelectableTemperatures.ElementAt(3).Value; Done(app);
            Open(app, s.PerformInhibitSetting); Pick(app, PatternInhibit.Prohibited);
            // Prohibited has its own value page, opened through the button in its row. The two
            // Dones then close that page and the inhibit page.
            TapInRow(app, Vm<PatternInhibitViewModel>(app).PerformProhibited);
            app.WaitForPage<PatternInhibitValuePage>(); Vm<PatternInhibitValueViewModel>(app).RunStop.Value = true; Done(app); Done(app);
            Open(app, s.PerformReturnBackSetting); Pick(app, PatternReturnBack.Setting);
            TapInRow(app, Vm<PatternReturnBackViewModel>(app).PerformSetting);
            // Setting works the same way: its value page is opened from the row, and two Dones
            // return to the pattern page.
            app.WaitForPage<PatternReturnBackSettingPage>(); Vm<PatternReturnBackSettingViewModel>(app).CoolReturnBack.Value = true; Done(app); Done(app);
            Open(app, s.PerformSaveSetting); Pick(app, PatternSave.Fifty); Done(app);
            Open(app, s.PerformVentilationSetting); var v = Vm<PatternVentilationViewModel>(app);
            Open(app, v.PerformModeSetting); Pick(app, PatternVentilationMode.HeatExchange); Done(app);
            Open(app, v.PerformOnOffSetting); Pick(app, PatternVentilationRunStop.On); Done(app); Done(app);
            // Each row's summary is the second label of its StackLayout, so the texts must follow
            // the picks made above.
            Assert.Equal(new[] { "On", "Heat", "Prohibited", "Setting", "50", "Heat exchange" },
                new ICommand[] { s.PerformOnOffSetting, s.PerformModeSetting, s.PerformInhibitSetting, s.PerformReturnBackSetting, s.PerformSaveSetting, s.PerformVentilationSetting }
                    .Select(c => ((Label)((StackLayout)Rows(app).OfType<C.CommandBindableViewCell>().First(b => b.Command == c).View).Children[1]).Text));
            Done(app);

            // The added pattern brings the list to three weeklies.
            Assert.True(app.Run(() => Weeklies().Count == 3));
            // On, Heat, Inhi_R, Cool return-back at the default 126 for 30 min, Fifty, HeatExchange: their wire numbers.
            Assert.Equal($"{{\"onOff\":3,\"mode\":1,\"setTemperature\":{t.SetTemperature.Value.Value},\"inhibit\":1,\"returnBack\":2,\"returnCoolTemp\":126,\"returnCoolTime\":30," +
                "\"save\":2,\"ventilationMode\":2,\"ventilation\":true,\"dayOfSchedule\":2,\"no\":1,\"time\":\"07:30:00\"}", Weeklies()[2].ToJsonString());
            // The new 07:30 pattern is expected as the first entry of Items[2].
            Assert.True(app.Run(() => vm.Items[2][0].Time?.Value == new TimeSpan(7, 30, 0)));

            vm.Items[1][0].PerformEdit.Execute(vm.Items[1][0]);
            s = (PatternSettingViewModel)app.WaitForPage<PatternSettingPage>().BindingContext;
            // Switching an existing pattern to Off must appear as onOff 2 on the first weekly,
            // where On above gave 3.
            Open(app, s.PerformOnOffSetting); Pick(app, PatternRunStop.Off); Done(app); Done(app);
            Assert.True(app.Run(() => (int)Weeklies()[0]["onOff"] == 2));
            app.WaitForPage<PatternViewForPhonePage>();
            vm.Items[1][1].PerformEdit.Execute(vm.Items[1][1]);
            s = (PatternSettingViewModel)app.WaitForPage<PatternSettingPage>().BindingContext;
            // The answer is queued before the delete row is tapped. After the delete two weeklies
            // remain, and the 07:30 one is the second.
            app.AnswerAlert(true);
            TapRow(app, c => c is C.CommandBindableViewCell b && b.Command == s.PerformDelete);
            Assert.True(app.Run(() => Weeklies().Count == 2 && (string)Weeklies()[1]["time"] == "07:30:00"));

            app.WaitForPage<PatternViewForPhonePage>();
            // Turning the page's switch off must disable the schedule on the unit's assignment.
            AppSession.Find<Switch>(page).IsToggled = false;
            Assert.True(app.Run(() => (bool?)Get(controller, "ScheduleAssigns/1")["masterScheduleEnable"] == false));
        }

        [Fact]
        public void OnATabletThePatternListAddsBesideTheChartAndItsDoneReturnsToTheScheduleList()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var app = StartOnIntranet(controller, TargetIdiom.Tablet);
            var select = OpenSchedules(app);
            select.PerformView.Execute(select.Items[1]);
            app.WaitForPage<PatternViewPage>();
            // On a tablet the pattern list sits in a modal PatternMasterPage, as the current page
            // of its Master NavigationPage.
            var list = (PatternListPage)((NavigationPage)((PatternMasterPage)app.App.MainPage.Navigation.ModalStack.Single()).Master).CurrentPage;
            var vm = (PatternListViewModel)list.BindingContext;
            Assert.True(app.Run(() => vm.Items[1].Count == 3));

            // Adding from the third row must give the controller a third weekly and the list a
            // fourth row.
            vm.Items[1][2].PerformAdd.Execute(vm.Items[1][2]);
            var s = (PatternSettingViewModel)app.WaitForPage<PatternSettingPage>().BindingContext;
            Open(app, s.PerformOnOffSetting); Pick(app, PatternRunStop.On); Done(app); Done(app);
            Assert.True(app.Run(() => Get(controller, "MasterSchedules")[0]["weeklies"].AsArray().Count == 3 && vm.Items[1].Count == 4));

            ((IMenuItemController)list.ToolbarItems.Single()).Activate();
            Assert.True(app.Run(() => app.App.MainPage.Navigation.ModalStack.Count == 0 && app.CurrentPage is ScheduleSelectForAndroidPage));
        }

        [Fact]
        public void APatternsDayAndTimeAreSentInUtcAndReadBackInLocalTime()
        {
            using var scope = AppSession.Scope();
            // TZ is set to Asia/Tokyo, nine hours ahead of UTC, and the cache is cleared so local
            // time is read again. Both are undone in finally.
            var tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var master = new MasterSchedule(new MasterScheduleDto { Id = 1, Weeklies = new[] {
                    new WeeklyMasterScheduleDto { DayOfSchedule = 0, No = 1, Time = new TimeSpan(23, 0, 0) },
                    new WeeklyMasterScheduleDto { DayOfSchedule = 6, No = 1, Time = new TimeSpan(16, 0, 0) } } });
                // Day 0 at 23:00 plus nine hours is 08:00 on the next day, read as Monday, so day
                // 0 is Sunday on the wire. Day 6 at 16:00 becomes Sunday 01:00, so day 6 is
                // Saturday.
                Assert.Equal(new[] { (DayOfSchedule.Monday, new TimeSpan(8, 0, 0)), (DayOfSchedule.Sunday, new TimeSpan(1, 0, 0)) },
                    master.Patterns.Select(p => (p.DayOfSchedule, p.Time)));

                var added = master.CreatePattern(DayOfSchedule.Sunday, new TimeSpan(8, 0, 0)).Value;
                master.AssignPattern(added);
                // A Sunday 08:00 pattern goes back to Saturday 23:00, day 6, and takes No 2 as the
                // second pattern on that day.
                Assert.Equal(new[] { (0, "23:00:00", 1), (6, "16:00:00", 1), (6, "23:00:00", 2) },
                    master.AsSendDto().Weeklies.Select(w => (w.DayOfSchedule, w.Time.ToString(), w.No)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ReturnBackIsShownAsSettingWithItsValuesAsReleaseOrAsKeep()
        {
            using var scope = AppSession.Scope();
            // The four seeded patterns on day 1 carry returnBack 6 with both cool and heat values,
            // returnBack 1, no returnBack, and returnBack 2 with both values.
            using var controller = StandIn.Start(s => s["masterSchedules"][0]["weeklies"] = JsonNode.Parse((
                "[{'dayOfSchedule':1,'no':1,'time':'08:00:00','returnBack':6,'returnCoolTemp':120,'returnCoolTime':60,'returnHeatTemp':110,'returnHeatTime':90}," +
                "{'dayOfSchedule':1,'no':2,'time':'12:00:00','returnBack':1},{'dayOfSchedule':1,'no':3,'time':'18:00:00'}," +
                "{'dayOfSchedule':1,'no':4,'time':'20:00:00','returnBack':2,'returnCoolTemp':120,'returnCoolTime':60,'returnHeatTemp':110,'returnHeatTime':90}]").Replace('\'', '"')));
            var app = StartOnIntranet(controller);
            var select = OpenSchedules(app);
            select.PerformView.Execute(select.Items[1]);
            var vm = (PatternViewForPhoneViewModel)app.WaitForPage<PatternViewForPhonePage>().BindingContext;
            PatternReturnBackViewModel ReturnBack(int row)
            {
                // Pops back to the pattern view before each pattern is opened, so every call
                // starts from the same page.
                while (!(app.CurrentPage is PatternViewForPhonePage))
                    app.Await(app.CurrentPage.Navigation.PopAsync());
                vm.Items[1][row].PerformEdit.Execute(vm.Items[1][row]);
                Open(app, ((PatternSettingViewModel)app.WaitForPage<PatternSettingPage>().BindingContext).PerformReturnBackSetting);
                return Vm<PatternReturnBackViewModel>(app);
            }

            var both = ReturnBack(0);
            Assert.Equal(PatternReturnBack.Setting, both.SelectedItem.Value.Value);
            TapInRow(app, both.PerformSetting);
            var setting = Vm<PatternReturnBackSettingViewModel>(app);
            // ReturnBack 6 is expected to show Setting, with both cool and heat switched on and
            // the seeded temperatures and times.
            Assert.Equal((true, 120, 60, true, 110, 90), (setting.CoolReturnBack.Value, setting.CoolTemperature.Value, setting.CoolTime.Value,
                setting.HeatReturnBack.Value, setting.HeatTemperature.Value, setting.HeatTime.Value));
            Assert.Equal(PatternReturnBack.Release, ReturnBack(1).SelectedItem.Value.Value);
            // The pattern with no returnBack must read as Keep.
            Assert.Equal(PatternReturnBack.Keep, ReturnBack(2).SelectedItem.Value.Value);
            var coolOnly = app.Resolve<UserTouch>().SelectedAssignable.Value.Master.Patterns.Single(p => p.Time == new TimeSpan(20, 0, 0));
            // The 20:00 pattern with returnBack 2 is expected to send ReturnBack.Cool, even though
            // heat values were also seeded.
            Assert.Equal(Scalable.ReturnBack.Cool, coolOnly.AsSendDto().ReturnBack);
        }
    }
}
