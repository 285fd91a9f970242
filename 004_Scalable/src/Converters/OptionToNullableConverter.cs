using System;
using System.Globalization;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Gives an Option&lt;int&gt;'s value as an int?, null when it has none (a pattern's set
    /// temperature shown through TemperatureStandardLabel.Dt).
    /// </summary>
    public class OptionToNullableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Option<int> option ? option.Match(v => (int?)v, () => null) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
