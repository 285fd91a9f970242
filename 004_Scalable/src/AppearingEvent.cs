/*
 * Prism event whose Size payload carries a page's width and height.
 */
using Prism.Events;
using Xamarin.Forms;

namespace Scalable
{
    public class AppearingEvent : PubSubEvent<Size>
    {
    }
}
