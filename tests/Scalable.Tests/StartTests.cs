/*
 * Drives the first-start consent page and the license pages of the app as run in the test process.
 * Each test takes AppSession.Scope so the runner's synchronization context comes back afterwards.
 * The consent tests find the Yes or No button by the view model command it is bound to, tap it,
 * and pump the main thread with Run to see the page change, the alert or the exit. The license
 * test uses EulaViewModel and LicenseViewModel directly to check their local file sources and how
 * their link command treats outside and local addresses.
 */
using System.IO;
using System.Linq;
using Scalable.Tests.Support;
using Scalable.ViewModels;
using Scalable.Views;
using Xamarin.Forms;
using Xunit;

namespace Scalable.Tests
{
    public class StartTests
    {
        /// <summary>
        /// SendClicked raises the button's click without a renderer, which runs its bound command.
        /// </summary>
        private static void Tap(Button button) => ((IButtonController)button).SendClicked();

        /// <summary>
        /// Reports the last item's cell as appearing, the signal a ListView gives once scrolled to
        /// its end; Last() throws if ItemsSource is empty.
        /// </summary>
        private static void ScrollToEnd(ListView list)
        {
            var last = list.ItemsSource.Cast<object>().Last();
            ((IListViewController)list).SendCellAppearing(new TextCell { BindingContext = last });
        }

        [Fact]
        public void FirstStartAsksForConsentWhichASecondStartRemembers()
        {
            using var scope = AppSession.Scope();
            var app = AppSession.Start();
            var privacy = app.WaitForPage<PrivacyProtectionPage>();
            var yes = AppSession.Find<Button>(privacy, b => b.Command == ((PrivacyProtectionViewModel)privacy.BindingContext).PerformYes);
            // Yes stays disabled until the privacy text has been scrolled to its end.
            Assert.False(yes.IsEnabled);

            ScrollToEnd(AppSession.Find<ListView>(privacy));
            Assert.True(yes.IsEnabled);
            Tap(yes);

            app.WaitForPage<LoginPage>();
            // A second start on the same data folder goes straight to LoginPage, so the consent
            // was stored.
            app.Restart().WaitForPage<LoginPage>();
        }

        [Fact]
        public void RefusingConsentEndsTheProgramAfterItsQuestion()
        {
            using var scope = AppSession.Scope();
            var app = AppSession.Start();
            var privacy = app.WaitForPage<PrivacyProtectionPage>();
            var no = AppSession.Find<Button>(privacy, b => b.Command == ((PrivacyProtectionViewModel)privacy.BindingContext).PerformNo);

            Tap(no);
            // The first No only asks; the wait ends once its single alert is open.
            app.Run(() => app.Alerts.Count == 1);
            // Pumping 300 ms more, with a condition that never holds, shows the program has not
            // exited while the question is open.
            app.Run(() => false, 300);
            Assert.False(app.Exited);

            // The accepting answer is set before the second No, so that No's confirmation is
            // accepted and the program exits while the consent page is still shown.
            app.AnswerAlert(true);
            Tap(no);
            Assert.True(app.Run(() => app.Exited));
            Assert.IsType<PrivacyProtectionPage>(app.CurrentPage);
        }

        [Fact]
        public void TheEulaShowsItsLocalPageAndHandsHttpLinksToTheLauncher()
        {
            using var scope = AppSession.Scope();
            var app = AppSession.Start();
            // A null argument is enough here because only the license source and the link command
            // are used.
            var eula = new EulaViewModel(null);
            var source = Assert.IsType<UrlWebViewSource>(eula.LicenseSource);
            Assert.True(File.Exists(source.Url));
            Assert.EndsWith("EULA.html", source.Url);

            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://www.example.com/help");
            var local = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, source.Url);
            eula.PerformLink.Execute(link);
            eula.PerformLink.Execute(local);

            // The outside link is cancelled in the web view and its address goes to the launcher;
            // the EULA's own file address loads normally.
            Assert.True(link.Cancel);
            Assert.False(local.Cancel);
            Assert.Equal("https://www.example.com/help", Forms.Headless.Headless.OpenedUris.Single().ToString());
            Assert.EndsWith("License.html", ((UrlWebViewSource)new LicenseViewModel(null).LicenseSource).Url);
        }
    }
}
