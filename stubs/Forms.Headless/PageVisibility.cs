// Stand-in for the phone platform's renderers in one respect: they raise Appearing and Disappearing
// on the pages they show and hide. Headless, this follows the Application (MainPage changes, modal
// push and pop), each NavigationPage shown (push, pop, pop to root) and each FlyoutPage shown (Detail
// changes, its flyout and detail shown with it), and calls Page.SendAppearing/SendDisappearing on the
// pages that come and go. Like a renderer it marks each page it takes on as platform-enabled, which
// lets the page's queued DisplayAlert/DisplayActionSheet go out.
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Forms.Headless
{
    static class PageVisibility
    {
        class State
        {
            public bool Shown;
        }

        static readonly ConditionalWeakTable<Page, State> hooked = new ConditionalWeakTable<Page, State>();
        static Application app;

        internal static Application Application => app;

        internal static void Attach(Application application)
        {
            if (app != null)
            {
                app.PropertyChanging -= OnAppPropertyChanging;
                app.PropertyChanged -= OnAppPropertyChanged;
                app.ModalPushing -= OnModalPushing;
                app.ModalPushed -= OnModalPushed;
                app.ModalPopped -= OnModalPopped;
            }
            app = application;
            if (app == null)
                return;
            app.PropertyChanging += OnAppPropertyChanging;
            app.PropertyChanged += OnAppPropertyChanged;
            app.ModalPushing += OnModalPushing;
            app.ModalPushed += OnModalPushed;
            app.ModalPopped += OnModalPopped;
            Show(Top());
        }

        // The page on top: the last modal page, else the main page.
        static Page Top()
        {
            var main = app?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        static void OnAppPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                Hide(Top());
        }

        static void OnAppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                Show(Top());
        }

        static void OnModalPushing(object sender, ModalPushingEventArgs e) => Hide(Top());

        static void OnModalPushed(object sender, ModalPushedEventArgs e) => Show(e.Modal);

        static void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            Hide(e.Modal);
            Show(Top());
        }

        static void Show(Page page)
        {
            if (page == null)
                return;
            Hook(page);
            page.SendAppearing();
        }

        static void Hide(Page page) => page?.SendDisappearing();

        static bool IsShown(Page page) => hooked.TryGetValue(page, out var state) && state.Shown;

        // Follows the page (and the pages it shows now) from here on.
        static void Hook(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            if (!hooked.TryGetValue(page, out _))
            {
                var state = new State();
                hooked.Add(page, state);
                page.Appearing += (s, e) => state.Shown = true;
                page.Disappearing += (s, e) => state.Shown = false;
                // A NavigationPage passes Appearing/Disappearing on to its current page; a FlyoutPage
                // does not, so here its flyout and detail come and go with it.
                if (page is FlyoutPage shown)
                {
                    page.Appearing += (s, e) => { Show(shown.Flyout); Show(shown.Detail); };
                    page.Disappearing += (s, e) => { Hide(shown.Flyout); Hide(shown.Detail); };
                }
                if (page is NavigationPage navigation)
                {
                    navigation.Pushed += OnPushed;
                    navigation.Popped += OnPopped;
                    navigation.PoppedToRoot += OnPoppedToRoot;
                }
                else if (page is FlyoutPage flyout)
                {
                    flyout.PropertyChanging += OnFlyoutPropertyChanging;
                    flyout.PropertyChanged += OnFlyoutPropertyChanged;
                }
            }
            if (page is NavigationPage nav)
                Hook(nav.CurrentPage);
            else if (page is FlyoutPage fly)
            {
                Hook(fly.Flyout);
                Hook(fly.Detail);
            }
        }

        static void OnPushed(object sender, NavigationEventArgs e)
        {
            var navigation = (NavigationPage)sender;
            if (!IsShown(navigation))
                return;
            var stack = navigation.Navigation.NavigationStack;
            if (stack.Count > 1)
                Hide(stack[stack.Count - 2]);
            Show(e.Page);
        }

        static void OnPopped(object sender, NavigationEventArgs e)
        {
            var navigation = (NavigationPage)sender;
            if (!IsShown(navigation))
                return;
            Hide(e.Page);
            Show(navigation.CurrentPage);
        }

        static void OnPoppedToRoot(object sender, NavigationEventArgs e)
        {
            var navigation = (NavigationPage)sender;
            if (!IsShown(navigation))
                return;
            if (e is PoppedToRootEventArgs popped)
                foreach (var page in popped.PoppedPages)
                    Hide(page);
            Show(navigation.CurrentPage);
        }

        static void OnFlyoutPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            var flyout = (FlyoutPage)sender;
            if (e.PropertyName == nameof(FlyoutPage.Detail) && IsShown(flyout))
                Hide(flyout.Detail);
        }

        static void OnFlyoutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var flyout = (FlyoutPage)sender;
            if (e.PropertyName == nameof(FlyoutPage.Detail) && IsShown(flyout))
                Show(flyout.Detail);
        }
    }
}
