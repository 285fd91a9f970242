/*
 * Prism event that publishes a page's new size after it changes.
 */
using Prism.Events;
using Xamarin.Forms;

namespace Scalable
{
    public class SizeChangedEvent : PubSubEvent<Size>
    {
    }
}
