/*
 * Negation is its own inverse, so Convert and ConvertBack do the same flip and a two-way binding
 * round-trips.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Gives the negation of a bool, both ways.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws on null or a non-bool value; targetType, parameter and
            // culture are ignored.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A false from the view is stored back as true.
            return !(bool)value;
        }
    }
}
