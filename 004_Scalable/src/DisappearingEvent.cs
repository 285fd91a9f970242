/*
 * Prism event that publishes a page's size when the page disappears.
 */
using Prism.Events;
using Xamarin.Forms;

using Size = Xamarin.Forms.Size;

namespace Scalable
{
    public class DisappearingEvent : PubSubEvent<Size>
    {
    }
}
