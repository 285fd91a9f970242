/*
 * Declares an attached border Color property and a routing effect that resolves to the platform
 * effect named "Scalable.BorderPlatformEffect".
 */
using Xamarin.Forms;

namespace Scalable.Controls
{
	public static class BorderBindings
	{
		/// <summary>
		/// Owned by BindableObject, so it attaches to any element, and it reads as default(Color)
		/// until set.
		/// </summary>
		public static readonly BindableProperty ColorProperty = 
			BindableProperty.CreateAttached ("Color", 
			typeof(Color), 
			typeof(BindableObject), 
			default(Color), 
			defaultBindingMode: BindingMode.OneWay);

		public static Color GetColor (BindableObject bindable)
		{
			return (Color)bindable.GetValue (ColorProperty);
		}

		public static void SetColor (BindableObject bindable, Color value)
		{
			bindable.SetValue (ColorProperty, value);
		}
	}

	public class BorderEffect : RoutingEffect
	{
		public BorderEffect () : base ("Scalable.BorderPlatformEffect")
		{
		}
	}
}
