/*
 * Content view that slides in from the left and becomes visible when IsExpanded turns true, then
 * slides back out and hides when it turns false; the constructor runs the collapsed path, so the
 * view starts hidden.
 */
using System;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class ExpandableView : ContentView
	{
		public static readonly BindableProperty IsExpandedProperty =
			BindableProperty.Create(
				nameof(IsExpanded),
				typeof(bool),
				typeof(ExpandableView),
				false,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var view = (ExpandableView)bindable;
					TranslateLayout(view);
				});

		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}

		public ExpandableView()
		{
			TranslateLayout(this);
		}

		private async static void TranslateLayout(ExpandableView view)
		{
			if (view.IsExpanded == true)
			{
				// A zero-length move parks the view one width to the left before it is shown, so
				// it appears off-screen and then animates into place over 300 ms.
				await view.TranslateTo(-view.Width, 0, 0);
				view.IsVisible = true;
				await view.TranslateTo(0, 0, 300);
			}
			else
			{
				await view.TranslateTo(-view.Width, 0, 300);
				view.IsVisible = false;
			}
		}
	}
}
