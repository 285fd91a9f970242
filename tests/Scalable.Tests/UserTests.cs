/*
 * Tests the user management pages end to end. Each test starts its own controller through
 * StandIn.Start, logs in as the administrator and opens the user list from the zone page's
 * settings. It then drives the pages by tapping table cells, typing into entries and activating
 * Done toolbar items, pumping the main thread between steps. Results are checked in the view
 * models and on the controller, whose user records are read back over its REST API with a bearer
 * token. The helpers at the end share the navigation and the short waits every test relies on.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Scalable.Controls;
using Scalable.Tests.Support;
using Scalable.ViewModels;
using Scalable.Views;
using Xamarin.Forms;
using Xunit;

namespace Scalable.Tests
{
    public class UserTests
    {
        [Fact]
        public void TheUserListShowsTheControllersUsersAndAddStopsAt32()
        {
            using var scope = AppSession.Scope();
            // Thirty more level 2 users, with unique ids and names extra000 to extra029, bring the
            // controller to the 32 that OpenUsers waits for.
            using var controller = StandIn.Start(s =>
            {
                for (var i = 0; i < 30; i++)
                    s["users"].AsArray().Add(JsonNode.Parse($"{{\"id\":\"{System.Guid.NewGuid()}\",\"username\":\"extra{i:000}\",\"password\":\"extrapass1\",\"level\":2,\"accesses\":[],\"ownDevices\":[]}}"));
            });
            var (app, vm) = OpenUsers(controller, 32);

            // The list shows the controller's users in the controller's order.
            Assert.Equal(Users(controller).Select(u => (string)u["username"]), vm.Users.Select(u => u.Username.Value));
            Assert.False(vm.PerformAdd.CanExecute());
            // The accepting answer is set before the delete so its confirmation goes through; with
            // 31 users left, Add becomes available once the list has updated, which Run waits for.
            app.AnswerAlert(true);
            vm.PerformDelete.Execute(vm.Users.Last());
            Assert.True(app.Run(() => vm.PerformAdd.CanExecute()));
        }

        [Fact]
        public void AnAddedUserIsCreatedOnTheControllerAndSeesOnlyItsUnits()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var (app, list) = OpenUsers(controller);

            AppSession.Tap(AppSession.Find<LabelButton>(app.CurrentPage, b => b.Command == list.PerformAdd));
            var detail = app.WaitForPage<UserSettingDetailPage>();
            var vm = (UserSettingDetailViewModel)detail.BindingContext;
            // In the detail table, cell 0 is the name, 1 the password and 2 the level, counted
            // over all sections by TapCell.
            TapCell(detail, 0);
            var name = app.WaitForPage<UserNameEditPage>();
            Type(app, name, "newuser1");
            app.WaitForPage<UserSettingDetailPage>();
            TapCell(detail, 1);
            var password = app.WaitForPage<UserPasswordEditPage>();
            Type(app, password, "newpass12", "newpass12");
            app.WaitForPage<UserSettingDetailPage>();
            TapCell(detail, 2);
            var level = app.WaitForPage<UserLevelSettingPage>();
            // Row 1 of the level table is the level the controller stores as 2, as the check on
            // the stored record shows.
            TapCell(level, 1);
            Done(app, level);
            app.WaitForPage<UserSettingDetailPage>();
            AppSession.Tap(AppSession.Find<LabelButton>(detail, b => b.Command == vm.PerformAccessAreaEdit));
            var areas = app.WaitForPage<UserAccessAreaSettingPage>();
            // Taps item 0 of group 1 of the area list, which leaves area 3 as the only one
            // selected.
            AppSession.Find<ListView>(areas).NotifyRowTapped(1, 0);
            Done(app, areas);
            app.WaitForPage<UserSettingDetailPage>();
            Assert.Equal(new[] { 3 }, vm.AccessArea.Select(a => a.Id));
            // Done on the detail page sends the new user to the controller and goes back to the
            // user list.
            Done(app, detail);
            app.WaitForPage<UserSettingForAndroidPage>();

            var stored = Stored(controller, "newuser1");
            Assert.Equal(2, (int)stored["level"]);
            Assert.Equal("newpass12", (string)stored["password"]);
            Assert.Equal(new[] { 3 }, Allowed(stored));
            Assert.True(app.Run(() => list.Users.Any(u => u.Username.Value == "newuser1")));
            // A fresh start logged in as the new user must see only unit 3 among Indoors, the one
            // area it was allowed, and hold the Users level.
            var user = AppSession.StartLoggedIn(controller, "newuser1", "newpass12");
            user.WaitForPage<ZonePage>();
            // Indoors fills after the login, so the test waits for any before comparing ids.
            Assert.True(user.Run(() => user.Resolve<Models.Bms>().Indoors.Any()));
            Assert.Equal(new[] { 3 }, user.Resolve<Models.Bms>().Indoors.Select(i => i.Id));
            Assert.Equal(AccessLevel.Users, user.Resolve<UserAccount>().Level.Value);
        }

        [Fact]
        public void EditingAUserChecksTheCurrentPasswordAndPutsTheChanges()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var (app, list) = OpenUsers(controller);

            // The row index is the position of user0001 in the view model's list.
            AppSession.Find<ListView>(app.CurrentPage).NotifyRowTapped(list.Users.ToList().FindIndex(u => u.Username.Value == "user0001"), null);
            var detail = app.WaitForPage<UserSettingDetailPage>();
            var vm = (UserSettingDetailViewModel)detail.BindingContext;
            // For an existing user the name and level can't be edited.
            Assert.False(vm.PerformNameEdit.CanExecute() || vm.PerformLevelEdit.CanExecute());
            TapCell(detail, 1);
            var password = app.WaitForPage<UserPasswordEditPage>();
            // Type waits for the entry to be cleared between texts, so these are four steps on one
            // page: a wrong current password, refused with the alert checked next, then the right
            // one, the new password and its confirmation.
            Type(app, password, "wrongpass1", "userpass1", "changed12", "changed12");
            Assert.Equal(Text("PasswordWrongMessage"), app.Alerts.Single().Message);
            app.WaitForPage<UserSettingDetailPage>();
            AppSession.Tap(AppSession.Find<LabelButton>(detail, b => b.Command == vm.PerformAccessAreaEdit));
            var areas = app.WaitForPage<UserAccessAreaSettingPage>();
            // Item 1 of groups 0 and 1; after these two taps the areas stored as allowed for
            // user0001 are 1 and 4.
            AppSession.Find<ListView>(areas).NotifyRowTapped(0, 1);
            AppSession.Find<ListView>(areas).NotifyRowTapped(1, 1);
            Done(app, areas);
            app.WaitForPage<UserSettingDetailPage>();
            Done(app, detail);
            app.WaitForPage<UserSettingForAndroidPage>();

            var stored = Stored(controller, "user0001");
            Assert.Equal("changed12", (string)stored["password"]);
            // The level is left as it was.
            Assert.Equal(2, (int)stored["level"]);
            Assert.Equal(new[] { 1, 4 }, Allowed(stored));
        }

        [Fact]
        public void DeletingAUserAfterTheConfirmationRemovesItFromTheControllerAndTheList()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var (app, list) = OpenUsers(controller);
            // TemplatedItems[1] is the cell of the second row, user0001; row 0 is the logged-in
            // administrator.
            var cell = (ViewCell)((ITemplatedItemsView<Cell>)AppSession.Find<ListView>(app.CurrentPage)).TemplatedItems[1];
            Assert.Equal("user0001", ((UserViewModel)cell.BindingContext).Username.Value);
            // The cell has exactly one ImageButton, its delete button.
            var delete = AppSession.Descendants(cell.View).OfType<Controls.ImageButton>().Single();
            Assert.True(delete.IsVisible);

            // As above, the confirmation's answer is set before the tap that raises it.
            app.AnswerAlert(true);
            AppSession.Tap(delete);

            Assert.True(app.Run(() => list.Users.Count == 1));
            Assert.Equal(Text("DeleteUserMessage"), app.Alerts.Single().Message);
            Assert.Equal("admin001", list.Users.Single().Username.Value);
            Assert.Equal(new[] { "admin001" }, Users(controller).Select(u => (string)u["username"]));
            // The remaining row, the logged-in administrator, shows no delete button.
            Assert.False(((UserViewModel)((ITemplatedItemsView<Cell>)AppSession.Find<ListView>(app.CurrentPage)).TemplatedItems[0].BindingContext).ShowDeleteButton);
        }

        [Fact]
        public void ABrokenNameOrADifferentConfirmationSendsNothing()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var (app, list) = OpenUsers(controller);
            AppSession.Tap(AppSession.Find<LabelButton>(app.CurrentPage, b => b.Command == list.PerformAdd));
            var detail = app.WaitForPage<UserSettingDetailPage>();

            TapCell(detail, 0);
            var name = app.WaitForPage<UserNameEditPage>();
            // Each text lacks eight characters, a digit or a letter, so Done must stay disabled.
            foreach (var text in new[] { "short12", "abcdefgh", "12345678", "lantalia" })
            {
                AppSession.Find<Entry>(name).Text = text;
                // A short pump lets the entry's text reach the view model and update Done.
                app.Run(() => false, 100);
                Assert.False(name.ToolbarItems.First().IsEnabled, text);
            }
            // A well-formed name that already exists is refused with an alert, and the page stays
            // open.
            Type(app, name, "user0001");
            Assert.Equal(Text("UserNameDuplicatedMessage"), app.Alerts.Last().Message);
            Assert.IsType<UserNameEditPage>(app.CurrentPage);
            ((UserNameEditViewModel)name.BindingContext).PerformBack.Execute();
            app.WaitForPage<UserSettingDetailPage>();
            TapCell(detail, 1);
            var password = app.WaitForPage<UserPasswordEditPage>();
            // A confirmation that differs from the new password is refused the same way.
            Type(app, password, "newpass12", "other1234");
            Assert.Equal(Text("PasswordMathErrorMessage"), app.Alerts.Last().Message);
            Assert.IsType<UserPasswordEditPage>(app.CurrentPage);
            ((UserPasswordEditViewModel)password.BindingContext).PerformBack.Execute();
            app.WaitForPage<UserSettingDetailPage>();

            // With name and password abandoned, Save on the detail page stays disabled, and the
            // controller still holds only its two users.
            Assert.False(detail.ToolbarItems.First().IsEnabled);
            Assert.Equal(2, Users(controller).Count);
        }

        [Theory]
        [InlineData("abcdefg1", true)]
        [InlineData("ABC!~d9x", true)]
        [InlineData("abcdef1", false)]
        [InlineData("abcdefgh", false)]
        [InlineData("12345678", false)]
        [InlineData("abcd efg1", false)]
        [InlineData("", false)]
        public void NamesAndPasswordsNeedEightPrintableCharactersWithADigitAndALetter(string text, bool valid)
        {
            using var scope = AppSession.Scope();
            // Both rules are checked with the same text: eight or more characters, at least one
            // digit and one letter, no space; punctuation is allowed.
            Assert.Equal(valid, UserInfo.CheckValidUsername(text));
            Assert.Equal(valid, UserInfo.CheckValidPassword(text));
        }

        [Fact]
        public void AnAdministratorIsStoredWithEveryUnitAllowedAndItsTokenSaysAdministrators()
        {
            using var scope = AppSession.Scope();
            using var controller = StandIn.Start();
            var (app, list) = OpenUsers(controller);
            // UserInfoContainer refuses this name before any user is added.
            Assert.False(app.Resolve<Models.UserInfoContainer>().CanSaveName("Lantalia"));
            list.PerformAdd.Execute();
            var detail = app.WaitForPage<UserSettingDetailPage>();
            var vm = (UserSettingDetailViewModel)detail.BindingContext;
            vm.Username.Value = "newadmin1";
            vm.Password.Value = "newpass12";
            // A name and a password are not enough for a new user: Save waits for a level.
            Assert.False(vm.PerformSave.CanExecute());
            TapCell(detail, 2);
            var level = app.WaitForPage<UserLevelSettingPage>();
            // Row 0 of the level table is Administrators.
            TapCell(level, 0);
            Done(app, level);
            app.WaitForPage<UserSettingDetailPage>();
            Assert.Equal(AccessLevel.Administrators, vm.Level.Value);
            Done(app, detail);
            app.WaitForPage<UserSettingForAndroidPage>();

            var stored = Stored(controller, "newadmin1");
            Assert.Equal(1, (int)stored["level"]);
            // No area was picked, yet all four are stored as allowed for an administrator.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Allowed(stored));
            var admin = AppSession.StartLoggedIn(controller, "newadmin1", "newpass12");
            admin.WaitForPage<ZonePage>();
            Assert.Equal(AccessLevel.Administrators, admin.Resolve<UserAccount>().Level.Value);
        }

        // The app leaves its main-thread context on the test's thread; xunit's awaits after a test
        // would be posted there and never run, so each test puts the runner's context back at its end.

        // The user list, opened from the zone list's settings button and the settings' User cell.
        static (AppSession, UserSettingViewModel) OpenUsers(Controller.Running controller, int count = 2)
        {
            // Logs in as the default administrator, restarting the app with consent and this
            // controller's address.
            var app = AppSession.StartLoggedIn(controller);
            var zone = app.WaitForPage<ZonePage>();
            ((IMenuItemController)zone.ToolbarItems.First()).Activate();
            var settings = app.WaitForPage<SettingsPage>();
            TapCell(settings, 0);
            var list = (UserSettingViewModel)app.WaitForPage<UserSettingForAndroidPage>().BindingContext;
            // The default count of 2 is the number of users in the unedited example state.
            Assert.True(app.Run(() => list.Users.Count == count));
            return (app, list);
        }

        /// <summary>
        /// Reads the text from the app assembly's resources in the current UI culture, so the
        /// checks match the language the app shows.
        /// </summary>
        static string Text(string key) => new System.Resources.ResourceManager("Scalable.Resx.AppResources", typeof(App).Assembly).GetString(key);

        // Taps the table's cell at the index (counted over its sections).
        static void TapCell(Page page, int index)
        {
            // Root.SelectMany flattens the sections, so the index runs over all their cells;
            // RowSelected acts as a user's tap, and ElementAt throws past the last cell.
            var table = AppSession.Find<TableView>(page);
            ((ITableViewController)table).Model.RowSelected(table.Root.SelectMany(s => s).ElementAt(index));
        }

        // Types each text into the page's entry and taps Done.
        static void Type(AppSession app, Page page, params string[] texts)
        {
            foreach (var text in texts)
            {
                // Waits up to one second for the page to clear its entry after the previous step;
                // after that time it types anyway.
                app.Run(() => AppSession.Find<Entry>(page).Text == "", 1000);
                AppSession.Find<Entry>(page).Text = text;
                Done(app, page);
            }
        }

        // Taps the page's Done once the entered text has enabled it.
        static void Done(AppSession app, Page page)
        {
            // On these pages the first toolbar item is Done.
            var done = page.ToolbarItems.First();
            app.Run(() => false, 100);
            // Waits up to two seconds for Done to be enabled and its command ready; the result is
            // not checked, and Activate follows either way.
            app.Run(() => done.IsEnabled && done.Command.CanExecute(null), 2000);
            ((IMenuItemController)done).Activate();
            // 300 ms lets the save or navigation started by Done get under way before the caller
            // waits for the next page.
            app.Run(() => false, 300);
        }

        static JsonNode Stored(Controller.Running controller, string username) => Users(controller).Single(u => (string)u["username"] == username);

        /// <summary>
        /// The ids of the areas marked allow, in the order the controller lists them.
        /// </summary>
        static int[] Allowed(JsonNode user) => user["accesses"].AsArray().Where(a => (bool)a["allow"]).Select(a => (int)a["id"]).ToArray();

        // The controller's users, read from its REST API.
        static JsonArray Users(Controller.Running controller) => Task.Run(async () =>
        {
            // Runs on the thread pool so its awaits don't post to the app's main-thread context,
            // which no one pumps while Result blocks.
            using var http = new HttpClient();
            // A password grant for the administrator at /Token; its access_token becomes the
            // bearer header.
            var token = await http.PostAsync(controller.BaseUri + "/Token", new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = "admin001", ["password"] = "adminpass1" }));
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer",
                (string)JsonNode.Parse(await token.Content.ReadAsStringAsync())["access_token"]);
            // The full user list as the controller stores it, including passwords, levels and
            // accesses.
            return JsonNode.Parse(await http.GetStringAsync(controller.BaseUri + "/api/v1/Users")).AsArray();
        }).Result;
    }
}
