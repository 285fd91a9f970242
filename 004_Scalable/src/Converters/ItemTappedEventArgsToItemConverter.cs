using System;
using System.Globalization;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Gives the tapped item of a ListView.ItemTapped event, for EventToCommandBehavior.
    /// </summary>
    public class ItemTappedEventArgsToItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((ItemTappedEventArgs)value).Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
