// Stand-in for Prism's page navigation service: creates pages by the names registered for
// navigation (view model autowired) and places them in the Xamarin.Forms page tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Works from its Page (the page whose view model it serves); without one, from the page on
    /// show. A path is names joined by '/': "NavigationPage/X" puts X in a new NavigationPage, a
    /// leading '/' (or no MainPage yet) makes the path the new MainPage. A relative path goes, in this order: modally
    /// when asked; into the Detail when the page is a FlyoutPage or sits in one's Flyout; pushed
    /// on the page's NavigationPage; modally when it has none (or when the path starts with a
    /// NavigationPage or FlyoutPage).
    /// </summary>
    public class PageNavigationService : INavigationService, IPageAware
    {
        private readonly IContainerProvider container;

        public PageNavigationService(IContainerProvider container)
        {
            this.container = container;
        }

        public Page Page { get; set; }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length == 0)
                {
                    throw new ArgumentException($"No page named in \"{name}\".", nameof(name));
                }

                var application = Application.Current;
                if (name.StartsWith("/") || application.MainPage == null)
                {
                    await ReplaceMainPageAsync(application, segments, parameters);
                }
                else
                {
                    await NavigateFromAsync(Page ?? PageUtilities.GetDisplayedPage(application), segments, parameters, useModalNavigation, animated);
                }
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return new NavigationResult { Success = false, Exception = ex };
            }
        }

        /// <summary>
        /// Pops the page's NavigationPage when it holds more than one page, else the top modal
        /// page; useModalNavigation true pops the modal page. The page that comes back gets the
        /// parameters before it shows; the page that leaves is destroyed.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var application = Application.Current;
                var page = Page ?? PageUtilities.GetDisplayedPage(application);
                var navigation = application.MainPage?.Navigation;
                Page popped;

                if (useModalNavigation != true && page?.Parent is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    var stack = navigationPage.Navigation.NavigationStack;
                    PageUtilities.OnNavigatingTo(stack[stack.Count - 2], parameters);
                    popped = await navigationPage.PopAsync(animated);
                }
                else if (navigation != null && navigation.ModalStack.Count > 0)
                {
                    var modalStack = navigation.ModalStack;
                    var below = modalStack.Count > 1 ? modalStack[modalStack.Count - 2] : application.MainPage;
                    PageUtilities.OnNavigatingTo(PageUtilities.GetDisplayedPage(below), parameters);
                    popped = await navigation.PopModalAsync(animated);
                }
                else
                {
                    throw new InvalidOperationException("There is no page to go back to.");
                }

                PageUtilities.Destroy(popped);
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return new NavigationResult { Success = false, Exception = ex };
            }
        }

        /// <summary>
        /// The old MainPage and every modal page over it are destroyed.
        /// </summary>
        private async Task ReplaceMainPageAsync(Application application, string[] segments, INavigationParameters parameters)
        {
            var root = CreatePage(segments[0], parameters);
            await AddSegmentsAsync(root, segments.Skip(1), parameters);

            var left = new List<Page>();
            if (application.MainPage != null)
            {
                left.Add(application.MainPage);
            }
            application.MainPage = root;

            // Modal pages pushed over the old MainPage go too; a platform that drops them itself
            // when the MainPage changes leaves none to pop here.
            var navigation = root.Navigation;
            while (navigation.ModalStack.Count > 0)
            {
                left.Add(await navigation.PopModalAsync(false));
            }

            foreach (var page in left)
            {
                PageUtilities.Destroy(page);
            }
        }

        private async Task NavigateFromAsync(Page current, string[] segments, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var first = CreatePage(segments[0], parameters);
            var rest = segments.Skip(1);
            var flyoutPage = current as FlyoutPage ?? PageUtilities.GetFlyoutPageOfFlyout(current);

            if (useModalNavigation != true && flyoutPage == null && current?.Parent is NavigationPage navigationPage
                && !(first is NavigationPage) && !(first is FlyoutPage))
            {
                await navigationPage.PushAsync(first, animated);
                await AddSegmentsAsync(navigationPage, rest, parameters);
                return;
            }

            await AddSegmentsAsync(first, rest, parameters);
            if (useModalNavigation != true && flyoutPage != null)
            {
                var oldDetail = flyoutPage.Detail;
                flyoutPage.Detail = first;
                PageUtilities.Destroy(oldDetail);
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(first, animated);
            }
        }

        /// <summary>
        /// Each name goes into the page before it: pushed on a NavigationPage, or made a
        /// FlyoutPage's Detail.
        /// </summary>
        private async Task AddSegmentsAsync(Page host, IEnumerable<string> segments, INavigationParameters parameters)
        {
            foreach (var segment in segments)
            {
                var page = CreatePage(segment, parameters);
                switch (host)
                {
                    case NavigationPage navigationPage:
                        await navigationPage.PushAsync(page, false);
                        break;
                    case FlyoutPage flyoutPage:
                        var oldDetail = flyoutPage.Detail;
                        flyoutPage.Detail = page;
                        PageUtilities.Destroy(oldDetail);
                        host = page;
                        break;
                    default:
                        throw new NotSupportedException($"Cannot navigate from {host.GetType().Name} to \"{segment}\".");
                }
                if (page is NavigationPage || page is FlyoutPage)
                {
                    host = page;
                }
            }
        }

        /// <summary>
        /// The page registered under name, its view model autowired, and OnNavigatingTo called.
        /// </summary>
        private Page CreatePage(string name, INavigationParameters parameters)
        {
            var page = container.Resolve(typeof(object), name) as Page
                ?? throw new InvalidOperationException($"No page is registered for navigation under \"{name}\".");
            if (!ViewModelLocator.GetAutowireViewModel(page))
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            PageUtilities.OnNavigatingTo(page, parameters);
            return page;
        }
    }
}
