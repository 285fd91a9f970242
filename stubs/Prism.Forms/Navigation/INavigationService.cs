// Stand-in for Prism's navigation contract (Prism.Navigation): navigation by name or path, going
// back, the result, and the callbacks that pages and view models take part through.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }

    public interface INavigationResult
    {
        bool Success { get; }

        /// <summary>
        /// Why a navigation failed; null when it succeeded.
        /// </summary>
        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Called with the navigation's parameters before the page shows, on the way to it and on the
    /// way back to it.
    /// </summary>
    public interface INavigatingAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    /// <summary>
    /// Called once the page has left navigation for good.
    /// </summary>
    public interface IDestructible
    {
        void Destroy();
    }

    /// <summary>
    /// A navigation service that works from the page it is given.
    /// </summary>
    public interface IPageAware
    {
        Page Page { get; set; }
    }
}
