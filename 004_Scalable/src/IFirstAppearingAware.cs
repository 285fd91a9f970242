/*
 * Callback that NotifyNavigationBehavior invokes once, on the page's first appearance, for a
 * binding context that implements it.
 */
namespace Scalable
{
    public interface IFirstAppearingAware
    {
        void OnFirstAppearing();
    }
}
