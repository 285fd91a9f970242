/*
 * Shows the raw temperature Dt as text in the unit chosen by Display, converting it through
 * TemperatureUtility and optionally wrapping it in Format. Changing any of Dt, Format, NullText or
 * Display reruns UpdateDisplayTemperature, which rebuilds Text and Opacity from all four at once.
 */
using System;
using Scalable.Utilities;
using Xamarin.Forms;

namespace Scalable.Controls
{
    public class TemperatureStandardLabel : Label
    {
        public static BindableProperty DtProperty = BindableProperty.Create(nameof(Dt), typeof(int?), typeof(TemperatureStandardLabel), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureStandardLabel)bindable;
            UpdateDisplayTemperature(self);
        });

        public int? Dt
        {
            get { return (int?)GetValue(DtProperty); }
            set { SetValue(DtProperty, value); }
        }

        public static BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(TemperatureStandardLabel), "", BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureStandardLabel)bindable;
            UpdateDisplayTemperature(self);
        });

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public static BindableProperty NullTextProperty = BindableProperty.Create(nameof(NullText), typeof(string), typeof(TemperatureStandardLabel), "", BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureStandardLabel)bindable;
            UpdateDisplayTemperature(self);
        });

        public string NullText
        {
            get { return (string)GetValue(NullTextProperty); }
            set { SetValue(NullTextProperty, value); }
        }

        /// <summary>
        /// Registered under the name "Unit", while the wrapper property is called Display.
        /// </summary>
        public static BindableProperty DisplayProperty = BindableProperty.Create("Unit", typeof(TemperatureDisplay), typeof(TemperatureStandardLabel), default(TemperatureDisplay), BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var self = (TemperatureStandardLabel)bindable;
            UpdateDisplayTemperature(self);
        });

        public TemperatureDisplay Display
        {
            get { return (TemperatureDisplay)GetValue(DisplayProperty); }
            set { SetValue(DisplayProperty, value); }
        }

        private static void UpdateDisplayTemperature(TemperatureStandardLabel label)
        {
            if (label.Dt.HasValue)
            {
                var temperature = ConvertToTemperature(label);
                var temperatureString = TemperatureUtility.ToFormattedString(temperature, label.Display);
                label.Opacity = 1;
                if (string.IsNullOrEmpty(label.Format))
                {
                    label.Text = temperatureString;
                }
                else
                {
                    // Format is a composite format string: "{0}°" with a formatted temperature of
                    // 25 gives "25°".
                    label.Text = String.Format(label.Format, temperatureString);
                }
            }
            else
            {
                // With no usable NullText, a placeholder (88.8 for FahrenheitOne, otherwise 88) is
                // set and hidden by opacity 0. The label still has text, so it keeps the space of
                // a shown temperature.
                if (String.IsNullOrWhiteSpace(label.NullText))
                {
                    label.Text = label.Display.Equals(TemperatureDisplay.FahrenheitOne) ? "88.8" : "88";
                    label.Opacity = 0;
                }
                else
                {
                    label.Text = label.NullText;
                    label.Opacity = 1;
                }
            }
        }

        private static decimal ConvertToTemperature(TemperatureStandardLabel label)
        {
            // Dt is converted to Celsius or Fahrenheit according to Display. A Display that is
            // neither throws, so any unit used while Dt is set must be one of the two.
            if (label.Display.IsCelcius())
            {
                return TemperatureUtility.ToCelsius(label.Dt.Value);
            }
            else if (label.Display.IsFahrenheit())
            {
                return TemperatureUtility.ToFahrenheit(label.Dt.Value);
            }
            else
            {
                throw new InvalidOperationException("対応していない温度単位です。");
            }
        }

        public TemperatureStandardLabel()
        {
            this.HorizontalTextAlignment = TextAlignment.Center;
        }
    }
}
