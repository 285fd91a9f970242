using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Forms.Headless;
using Prism.Ioc;
using Scalable.Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Scalable.Tests.Support
{
    /// <summary>
    /// The app started as host/ starts it, in the test process, with its data in a folder of the
    /// test's own; the main thread is the test's thread, pumped by Run.
    /// </summary>
    public sealed class AppSession
    {
        static AppSession current;

        public App App { get; private set; }

        public string DataFolder { get; private set; }

        public static AppSession Start(string dataFolder = null, TargetIdiom idiom = TargetIdiom.Phone)
        {
            current?.Retire();
            var session = current = new AppSession { DataFolder = dataFolder ?? NewFolder() };
            session.App = Program.Start(session.DataFolder, idiom);
            session.Run(() => false, 300);
            return session;
        }

        /// <summary>
        /// The app of the start before stops its live updates and no longer turns connection
        /// errors into alerts and logouts, so it cannot act on the app started after it.
        /// </summary>
        void Retire()
        {
            Resolve<Scalable.ConnectionError>().Dispose();
            _ = Resolve<Scalable.Services.IOperationService>().Stop();
        }

        /// <summary>A second start of the app, on the same data folder, as after a restart.</summary>
        public AppSession Restart(TargetIdiom idiom = TargetIdiom.Phone) => Start(DataFolder, idiom);

        /// <summary>
        /// Starting the app makes the test's thread the app's main thread; disposing this at the
        /// end of the test gives the runner its own context back (its next step would otherwise
        /// be posted to a loop that no one pumps).
        /// </summary>
        public static IDisposable Scope()
        {
            var runner = System.Threading.SynchronizationContext.Current;
            return System.Reactive.Disposables.Disposable.Create(() => System.Threading.SynchronizationContext.SetSynchronizationContext(runner));
        }

        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "scalable-tests", Guid.NewGuid().ToString("N"));

        public T Resolve<T>() => App.Container.Resolve<T>();

        /// <summary>Pumps the main thread until the condition holds or the time (ms) has passed.</summary>
        public bool Run(Func<bool> until, int milliseconds = 20000) => Headless.RunUntil(until, TimeSpan.FromMilliseconds(milliseconds));

        /// <summary>Pumps until the task ends and gives its result.</summary>
        public T Await<T>(Task<T> task, int milliseconds = 30000)
        {
            Assert(Run(() => task.IsCompleted, milliseconds), "the task did not end");
            return task.GetAwaiter().GetResult();
        }

        public void Await(Task task, int milliseconds = 30000)
        {
            Assert(Run(() => task.IsCompleted, milliseconds), "the task did not end");
            task.GetAwaiter().GetResult();
        }

        /// <summary>The page the user sees: the top modal page, else the main page, down through its navigation and detail.</summary>
        public Page CurrentPage
        {
            get
            {
                var page = App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
                while (true)
                {
                    switch (page)
                    {
                        case NavigationPage navigation: page = navigation.CurrentPage; continue;
                        case MasterDetailPage master: page = master.Detail; continue;
                        default: return page;
                    }
                }
            }
        }

        /// <summary>Waits until a page of type T is the one shown.</summary>
        public T WaitForPage<T>(int milliseconds = 30000) where T : Page
        {
            Assert(Run(() => CurrentPage is T, milliseconds), $"{typeof(T).Name} was not shown; {CurrentPage?.GetType().Name} is");
            Run(() => false, 200);
            return (T)CurrentPage;
        }

        /// <summary>Every element below the given one, itself included.</summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                foreach (var element in Descendants(child))
                    yield return element;
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
            => Descendants(root).OfType<T>().First(e => match == null || match(e));

        /// <summary>A user's tap: a button's click, else the view's tap gesture.</summary>
        public static void Tap(View view)
        {
            if (view is Button button)
                ((IButtonController)button).SendClicked();
            else
                view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        /// <summary>
        /// Starts the app with consent given and logs in through LoginPage's controls in the cloud
        /// (Internet) area, whose address is set to the stand-in: its owndevices lead back to it.
        /// </summary>
        public static AppSession StartLoggedIn(Controller.Running controller, string username = "admin001", string password = "adminpass1", TargetIdiom idiom = TargetIdiom.Phone)
        {
            var first = Start(idiom: idiom);
            var setting = first.Resolve<Scalable.Models.UserSetting>();
            setting.SavePrivacyConsent(true);
            setting.SaveInternetAddress(controller.BaseUri);
            var session = first.Restart(idiom);
            session.LogIn(username, password, internet: true);
            return session;
        }

        /// <summary>Types the name and password into LoginPage's entries, picks the area and taps Login.</summary>
        public void LogIn(string username, string password, bool internet)
        {
            var login = WaitForPage<Scalable.Views.LoginPage>();
            Find<Entry>(login, e => !e.IsPassword).Text = username;
            Find<Entry>(login, e => e.IsPassword).Text = password;
            var boxes = Descendants(login).OfType<Scalable.Controls.RadioButton>().ToList();
            var vm = (Scalable.ViewModels.LoginViewModel)login.BindingContext;
            if (internet != vm.IsInternet.Value)
                Tap(internet ? boxes[1] : boxes[0]);
            Tap(Find<Scalable.Controls.LabelButton>(login, b => b.Command == vm.LoginCommand));
        }

        public IReadOnlyList<AlertArguments> Alerts => Headless.Alerts;

        public void AnswerAlert(bool accept) => Headless.AnswerAlert(accept);

        public void AnswerActionSheet(string button) => Headless.AnswerActionSheet(button);

        public bool Exited => SystemService.Exited;

        private static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Xunit.Sdk.XunitException(message);
        }
    }
}
