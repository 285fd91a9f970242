using System;
using System.Globalization;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Passes a WebView.Navigating event's arguments on as they are, so the command can read the
    /// link and set Cancel.
    /// </summary>
    public class LinkTappedEventArgsToItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (WebNavigatingEventArgs)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
