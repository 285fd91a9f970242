// Part of the Prism stand-in: finding pages in the Xamarin.Forms page tree, and calling the
// navigation callbacks on a page and its view model.
using System.Linq;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal static class PageUtilities
    {
        /// <summary>
        /// The page the user sees: the top modal page or the MainPage, followed down through
        /// NavigationPages and FlyoutPage details.
        /// </summary>
        public static Page GetDisplayedPage(Application application)
        {
            var main = application.MainPage;
            if (main == null)
            {
                return null;
            }
            return GetDisplayedPage(main.Navigation.ModalStack.LastOrDefault() ?? main);
        }

        public static Page GetDisplayedPage(Page page)
        {
            switch (page)
            {
                case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                    return GetDisplayedPage(navigationPage.CurrentPage);
                case FlyoutPage flyoutPage when flyoutPage.Detail != null:
                    return GetDisplayedPage(flyoutPage.Detail);
                default:
                    return page;
            }
        }

        /// <summary>
        /// The FlyoutPage whose Flyout is the page or the NavigationPage holding it; else null.
        /// </summary>
        public static FlyoutPage GetFlyoutPageOfFlyout(Page page)
        {
            var flyoutChild = page?.Parent is NavigationPage navigationPage ? navigationPage : (Element)page;
            return flyoutChild?.Parent is FlyoutPage flyoutPage && flyoutPage.Flyout == flyoutChild ? flyoutPage : null;
        }

        /// <summary>
        /// The view model counts only when set on the page itself: a BindingContext inherited from
        /// the page's parent belongs to that parent.
        /// </summary>
        private static object GetViewModel(Page page)
        {
            return page.IsSet(BindableObject.BindingContextProperty) ? page.BindingContext : null;
        }

        public static void OnNavigatingTo(Page page, INavigationParameters parameters)
        {
            (page as INavigatingAware)?.OnNavigatingTo(parameters);
            (GetViewModel(page) as INavigatingAware)?.OnNavigatingTo(parameters);
        }

        /// <summary>
        /// Destroys the page and every page it holds, the innermost first.
        /// </summary>
        public static void Destroy(Page page)
        {
            switch (page)
            {
                case null:
                    return;
                case NavigationPage navigationPage:
                    foreach (var child in navigationPage.Navigation.NavigationStack.Reverse())
                    {
                        Destroy(child);
                    }
                    break;
                case FlyoutPage flyoutPage:
                    Destroy(flyoutPage.Detail);
                    Destroy(flyoutPage.Flyout);
                    break;
            }
            (GetViewModel(page) as IDestructible)?.Destroy();
            (page as IDestructible)?.Destroy();
        }
    }
}
