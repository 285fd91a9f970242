/*
 * Defines an attached NavigationReason property that any BindableObject can carry, with
 * NavigationReason.None as its default, read and written through the static Get and Set accessors.
 */
using Scalable.Navigation;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public static class GoBackPage
    {
        public static NavigationReason GetNavigationReason(BindableObject bindable)
        {
            return (NavigationReason)bindable.GetValue(NavigationReasonProperty);
        }

        public static void SetNavigationReason(BindableObject bindable, NavigationReason value)
        {
            bindable.SetValue(NavigationReasonProperty, value);
        }

        public static readonly BindableProperty NavigationReasonProperty =
            BindableProperty.CreateAttached("NavigationReason", typeof(NavigationReason),
                typeof(BindableObject), NavigationReason.None);
    }
}
