/*
 * Converts a time of day and a day index between UTC and the machine's local zone. It uses the
 * offset in effect at the moment of the call, not on the scheduled date, so results can differ
 * across a daylight-saving change. A time pushed past a day boundary moves the day index by one.
 * In the day methods, 7 wraps to Sunday, -1 wraps to Saturday, and other values are cast directly.
 */
using System;

namespace Scalable.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Example with a +9h offset: UTC 23:00 on day 2 becomes 32:00, which is past 23:59:59, so
        /// day 3. Any time above 23:59:59, including exactly 24:00, counts as the next day.
        /// </summary>
        public static DayOfSchedule ToLocalDayOfSchedule
            (
                this TimeSpan utcTime,
                int utcDayOfSchedule
            )
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now); //ローカルのUTCからのオフセット
            var dayOfs = utcTime + offset; //UTC +-0:00 から1日の何分の1になるか

            var ldayofs = utcDayOfSchedule; //元の情報
            if (dayOfs < new TimeSpan(0, 0, 0)) //ローカルで前日にならないか
                ldayofs-=1;
            if (dayOfs > new TimeSpan(23, 59, 59)) //ローカルで翌日にならないか
                ldayofs+=1;

            //参考：https://msdn.microsoft.com/ja-jp/library/system.dayofweek(v=vs.110).aspx

            return 
                ldayofs switch
                {
                    7 => DayOfSchedule.Sunday,
                    -1 => DayOfSchedule.Saturday,
                    _ => (DayOfSchedule)ldayofs
                };
        }

        /// <summary>
        /// Wraps into one day by adding or removing 24 hours. With +9h, UTC 23:00 becomes 32:00
        /// minus 24h, which is 08:00, matching ToLocalDayOfSchedule's day shift.
        /// </summary>
        public static TimeSpan ToLocalTimeSpan
            (
                this TimeSpan utcTime
            )
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now); //ローカルのUTCからのオフセット
            var dayOfs = utcTime + offset; //UTC +-0:00 から1日の何分の1になるか
            var ldataofday = new TimeSpan(24, 0, 0);

            if (dayOfs < new TimeSpan(0, 0, 0))
                return ldataofday + dayOfs;//22時(-2h) で+24h

            if (dayOfs > new TimeSpan(23, 59, 59))
                return dayOfs - ldataofday;

            return dayOfs;
        }

        /// <summary>
        /// Example with a +9h offset: local 05:00 on day 0 gives -4:00, so the index becomes -1,
        /// which maps to Saturday.
        /// </summary>
        public static DayOfSchedule ToUtcDayOfSchedule
            (
                this TimeSpan localTime,
                int localDayOfSchedule
            )
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now); //ローカルのUTCからのオフセット
            var dayOfs = localTime - offset; //UTC +-0:00 から1日の何分の1になるか

            var ldayofs = localDayOfSchedule; //元の情報
            if (dayOfs < new TimeSpan(0, 0, 0)) //ローカルで前日にならないか
                ldayofs -= 1;
            if (dayOfs > new TimeSpan(23, 59, 59)) //ローカルで翌日にならないか
                ldayofs += 1;

            //参考：https://msdn.microsoft.com/ja-jp/library/system.dayofweek(v=vs.110).aspx
            return
                ldayofs switch
                {
                    7 => DayOfSchedule.Sunday,
                    -1 => DayOfSchedule.Saturday,
                    _ => (DayOfSchedule)ldayofs
                };
        }

        /// <summary>
        /// Example with a +9h offset: local 05:00 gives -4:00, plus 24h, which is 20:00 UTC.
        /// </summary>
        public static TimeSpan ToUtcTimeSpan
            (
                this TimeSpan localTime
            )
        {
            var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now); //ローカルのUTCからのオフセット
            var dayOfs = localTime - offset; //UTC +-0:00 から1日の何分の1になるか
            var ldataofday = new TimeSpan(24, 0, 0);

            if (dayOfs < new TimeSpan(0, 0, 0))
                return ldataofday + dayOfs;//22時(-2h) で+24h

            if (dayOfs > new TimeSpan(23, 59, 59))
                return dayOfs - ldataofday;

            return dayOfs;
        }

    }
}
