/*
 * Declares an attached Accessory property on cells, holding an AccessoryType that defaults to
 * None.
 */
using Xamarin.Forms;

namespace Scalable
{
    public class CellExtension
    {
        public static BindableProperty AccessoryProperty =
            BindableProperty.CreateAttached("Accessory", typeof(AccessoryType), typeof(Cell),
            AccessoryType.None, BindingMode.OneWay);
    }
}
