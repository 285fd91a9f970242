/*
 * Callback that NotifyNavigationBehavior invokes on a page's binding context each time the page
 * appears.
 */
namespace Scalable
{
    public interface IAppearingAware
    {
        void OnAppearing();
    }
}
