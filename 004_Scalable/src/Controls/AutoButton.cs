/*
 * Buttons that are colored by whether their bound Value equals a fixed auto value given by the
 * subclass, and by whether Mode counts as auto. Changing either bindable property runs
 * UpdateColor, which sets background, text and border colors together, with the border color
 * passed to the BorderEffect through BorderBindings. Nothing calls UpdateColor from the
 * constructor. Until Value or Mode changes, the colors stay as LabelButton sets them.
 */
using System;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public abstract class AutoButton : LabelButton
	{
		/// <summary>
		/// Compared with object.Equals, so a null Value matches only a null auto value.
		/// </summary>
		private readonly object autoValue;

		protected AutoButton (object autoValue)
		{
			this.autoValue = autoValue;

			// An implicit Label style with no setters, in a new dictionary that replaces the
			// label's own resources.
			var style = new Style(typeof(Label));
			var resources = new ResourceDictionary();
			resources.Add (style);
			ContentLabel.Resources = resources;

			ContentLabel.LineBreakMode = LineBreakMode.TailTruncation;
			ContentLayout.Effects.Add (new BorderEffect());
		}

		/// <summary>
		/// RGB 102 on every channel is a mid gray, used for both fills and text.
		/// </summary>
		private static Color GrayColor = Color.FromRgb(102, 102, 102);

		public static readonly BindableProperty ValueProperty = BindableProperty.Create (
			                                                        "Value", 
			                                                        typeof(object), 
			                                                        typeof(AutoButton), 
			                                                        defaultBindingMode:BindingMode.OneWay,
			                                                        propertyChanged:(bindable, oldValue, newValue) => 
		                                                        {
				var self = (AutoButton)bindable;
				self.UpdateColor();
			});

		public object Value
		{
			get { return GetValue (ValueProperty); }
			set { SetValue (ValueProperty, value); }
		}

		/// <summary>
		/// Defaults to RunMode.NoUse, so setting NoUse first fires no change and leaves the colors
		/// untouched.
		/// </summary>
		public static readonly BindableProperty ModeProperty = BindableProperty.Create ("Mode", typeof(RunMode), typeof(AutoButton), RunMode.NoUse, defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => {
			var self = (AutoButton)bindable;
			self.UpdateColor();
		});

		public RunMode Mode
		{
			get { return (RunMode)GetValue (ModeProperty); }
			set { SetValue (ModeProperty, value); }
		}

		private void UpdateColor ()
		{
			// Auto mode swaps the two color sets. For example, with an auto Mode and the auto
			// value, the button has a gray fill and white text.
			if (object.Equals (Value, autoValue)) {
				if (Mode.IsAuto()) {
					BackgroundColor = GrayColor;
					TextColor = Color.White;
				} else {
					BackgroundColor = Color.White;
					TextColor = GrayColor;
				}

				// The border takes the background color for the auto value and the text color
				// otherwise. A non-auto mode with another value gives a white outline on a transparent
				// fill.
				BorderBindings.SetColor (ContentLayout, BackgroundColor);
			} else {
				if (Mode.IsAuto()) {
					BackgroundColor = Color.White;
					TextColor = GrayColor;
				} else {
					BackgroundColor = Color.Transparent;
					TextColor = Color.White;
				}

				BorderBindings.SetColor (ContentLayout, TextColor);
			}
		}
	}

	public class AutoLouverButton : AutoButton
	{
		/// <summary>
		/// Louver.Swing is the value shown as auto.
		/// </summary>
		public AutoLouverButton () : base (Louver.Swing)
		{
		}
	}

	public class AutoSpeedButton : AutoButton
	{
		public AutoSpeedButton () : base (FanSpeed.Auto)
		{
		}
	}
}
