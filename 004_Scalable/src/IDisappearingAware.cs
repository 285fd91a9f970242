/*
 * Callback that NotifyNavigationBehavior invokes on a page's binding context when the page
 * disappears.
 */
namespace Scalable
{
    public interface IDisappearingAware
    {
        void OnDisappearing();
    }
}
