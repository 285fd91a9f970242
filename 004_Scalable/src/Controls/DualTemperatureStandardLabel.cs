/*
 * Label that shows a pair of cooling and heating temperatures in one text. A change to any of
 * CoolDt, HeatDt, Format, NullText or Display reruns UpdateDisplayTemperature. That method
 * converts both raw values to the chosen unit, formats them for the display setting and writes
 * Text, or writes NullText when either value is missing.
 */
using System;
using Scalable.Utilities;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class DualTemperatureStandardLabel : Label
	{
		public static BindableProperty CoolDtProperty =
			BindableProperty.Create(
				nameof(CoolDt),
				typeof(int?),
				typeof(DualTemperatureStandardLabel),
				null,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var label = (DualTemperatureStandardLabel)bindable;
					UpdateDisplayTemperature(label);
				});

		public int? CoolDt
		{
			get { return (int?)GetValue(CoolDtProperty); }
			set { SetValue(CoolDtProperty, value); }
		}

		public static BindableProperty HeatDtProperty =
			BindableProperty.Create(
				nameof(HeatDt),
				typeof(int?),
				typeof(DualTemperatureStandardLabel),
				null,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var label = (DualTemperatureStandardLabel)bindable;
					UpdateDisplayTemperature(label);
				});

		public int? HeatDt
		{
			get { return (int?)GetValue(HeatDtProperty); }
			set { SetValue(HeatDtProperty, value); }
		}

		public static BindableProperty FormatProperty =
			BindableProperty.Create(
				nameof(Format),
				typeof(string),
				typeof(DualTemperatureStandardLabel),
				"",
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var label = (DualTemperatureStandardLabel)bindable;
					UpdateDisplayTemperature(label);
				});

		public string Format
		{
			get { return (string)GetValue(FormatProperty); }
			set { SetValue(FormatProperty, value); }
		}

		public static BindableProperty NullTextProperty =
			BindableProperty.Create(
				nameof(NullText),
				typeof(string),
				typeof(DualTemperatureStandardLabel),
				"",
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var label = (DualTemperatureStandardLabel)bindable;
					UpdateDisplayTemperature(label);
				});


		public string NullText
		{
			get { return (string)GetValue(NullTextProperty); }
			set { SetValue(NullTextProperty, value); }
		}

		public static BindableProperty DisplayProperty =
			BindableProperty.Create(
				"Unit", typeof(TemperatureDisplay), typeof(DualTemperatureStandardLabel),
				TemperatureDisplay.CelciusOne, BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var label = (DualTemperatureStandardLabel)bindable;
					UpdateDisplayTemperature(label);
				});

		public TemperatureDisplay Display
		{
			get { return (TemperatureDisplay)GetValue(DisplayProperty); }
			set { SetValue(DisplayProperty, value); }
		}

		private static void UpdateDisplayTemperature(DualTemperatureStandardLabel label)
		{
			// The font size is reset to 14 on every update, replacing any size set from outside as
			// soon as one of the properties changes.
			label.FontSize = 14;
			// Both values are required; for example, HeatDt 20 with CoolDt null shows NullText, or
			// an empty string when NullText is blank or whitespace.
			if (!label.HeatDt.HasValue || !label.CoolDt.HasValue)
			{
				label.Text = string.IsNullOrWhiteSpace(label.NullText) ? "" : label.NullText;
				return;
			}

			var temperatureCool = ConvertToCoolTemperature(label);
			var temperatureHeat = ConvertToHeatTemperature(label);
			var displayedTemperatureCool = temperatureCool.ToFormattedString(label.Display);
			var displayedTemperatureHeat = temperatureHeat.ToFormattedString(label.Display);
			// With no Format, the cooling value goes on the first line and the heating value on
			// the second.
			if (string.IsNullOrEmpty(label.Format))
			{
				label.Text = $"{displayedTemperatureCool}\n{displayedTemperatureHeat}";
			}
			else
			{
				// Format receives heating as {0} and cooling as {1}, the reverse of the default
				// layout; for example, a Format of "{0} / {1}" with formatted heat H and formatted
				// cool C gives "H / C".
				label.Text = string.Format(label.Format, displayedTemperatureHeat, displayedTemperatureCool);
			}
		}

		/// <summary>
		/// The conversion is chosen from the Display unit; a unit that is neither Celsius nor
		/// Fahrenheit throws, and the exception surfaces through whichever property setter
		/// triggered the update.
		/// </summary>
		private static decimal ConvertToCoolTemperature(DualTemperatureStandardLabel label)
		{
			if (label.Display.IsCelcius())
			{
				return label.CoolDt.Value.ToCelsius();
			}
			else if (label.Display.IsFahrenheit())
			{
				return label.CoolDt.Value.ToFahrenheit();
			}

			throw new InvalidOperationException("対応していない温度単位です。");
		}

		/// <summary>
		/// Applies the same unit rule to HeatDt; both converters are reached only after the null
		/// check, so reading .Value cannot fail here.
		/// </summary>
		private static decimal ConvertToHeatTemperature(DualTemperatureStandardLabel label)
		{
			if (label.Display.IsCelcius())
			{
				return label.HeatDt.Value.ToCelsius();
			}
			else if (label.Display.IsFahrenheit())
			{
				return label.HeatDt.Value.ToFahrenheit();
			}

			throw new InvalidOperationException("対応していない温度単位です。");
		}
	}
}
