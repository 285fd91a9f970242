using System;
using System.Globalization;
using Scalable.Resx;
using Xamarin.Forms;

namespace Scalable.Converters
{
    /// <summary>
    /// Gives the short day-of-week name of a DayOfSchedule, in the ShortDayOfWeekFromat format.
    /// </summary>
    public class DayOfScheduleToShortDayofWeekConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DayOfSchedule)value).ToString(AppResources.ShortDayOfWeekFromat, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
