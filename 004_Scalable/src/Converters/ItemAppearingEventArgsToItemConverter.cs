using System;
using System.Globalization;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Gives the appearing item of a ListView.ItemAppearing event, for EventToCommandBehavior.
    /// </summary>
    public class ItemAppearingEventArgsToItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((ItemVisibilityEventArgs)value).Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
