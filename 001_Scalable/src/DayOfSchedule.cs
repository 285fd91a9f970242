/*
 * Wraps a System.DayOfWeek in an immutable value type that adds culture-aware day-name formatting,
 * ordering, equality and explicit casts to and from int and DayOfWeek. The seven static fields are
 * ready-made instances. default(DayOfSchedule) equals Sunday, because the wrapped enum's zero
 * value is Sunday. Formatting either prints the enum name or turns the day into a real date, so
 * day names come from DateTime formatting.
 */
using System;

namespace Scalable
{
    public struct DayOfSchedule : IFormattable, IComparable, IComparable<DayOfSchedule>, IEquatable<DayOfSchedule>
    {
        private readonly DayOfWeek dayOfWeek;

        public static readonly DayOfSchedule Sunday    = new DayOfSchedule(System.DayOfWeek.Sunday);
        public static readonly DayOfSchedule Monday    = new DayOfSchedule(System.DayOfWeek.Monday);
        public static readonly DayOfSchedule Tuesday   = new DayOfSchedule(System.DayOfWeek.Tuesday);
        public static readonly DayOfSchedule Wednesday = new DayOfSchedule(System.DayOfWeek.Wednesday);
        public static readonly DayOfSchedule Thursday  = new DayOfSchedule(System.DayOfWeek.Thursday);
        public static readonly DayOfSchedule Friday    = new DayOfSchedule(System.DayOfWeek.Friday);
        public static readonly DayOfSchedule Saturday  = new DayOfSchedule(System.DayOfWeek.Saturday);

        /// <summary>
        /// This date is a Sunday (DayOfWeek 0), so adding (int)dayOfWeek days lands on the matching
        /// weekday; e.g. Wednesday (3) adds three days and gives a Wednesday.
        /// </summary>
        private static readonly DateTime BaseDate = new DateTime(2006, 1, 1);

        /// <summary>
        /// The int is cast with no range check, so values outside 0–6 are stored as given.
        /// </summary>
        public DayOfSchedule(int dayOfWeek) : this((DayOfWeek)dayOfWeek)
        {
        }

        public DayOfSchedule(DayOfWeek dayOfWeek)
        {
            this.dayOfWeek = dayOfWeek;
        }

        public override string ToString()
        {
            return this.dayOfWeek.ToString();
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Null, empty or whitespace formats fall back to "g". The switch compares lower-cased
            // text, so "G", "DDDD" and "Ddd" are accepted as well.
            string normalized = string.IsNullOrWhiteSpace(format) ? "g" : format;

            switch (normalized.ToLowerInvariant())
            {
                case "g":
                    // Passes the caller's original casing; enum formatting treats "G" and "g"
                    // alike and yields the member name, e.g. "Monday".
                    return this.dayOfWeek.ToString(normalized);

                case "dddd":
                case "ddd.":
                case "ddd":
                    // The lower-cased specifier becomes a DateTime custom format with the given
                    // provider, so "dddd" gives the full and "ddd" the abbreviated day name in
                    // that culture, and "ddd." adds a trailing period.
                    return BaseDate.AddDays((int)this.dayOfWeek).ToString(normalized.ToLowerInvariant(), formatProvider);

                default:
                    throw new FormatException("書式文字列に指定できるのは、\"G\"、\"g\"、\"dddd\"、\"DDDD\"、\"ddd\"、\"DDD\" のみです。");
            }
        }

        #region IComparable<DayOfSchedule> Members

        public int CompareTo(object obj)
        {
            // A null argument throws instead of sorting first; a boxed value of another type fails
            // the unboxing cast below with an InvalidCastException.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return this.CompareTo((DayOfSchedule)obj);
        }

        public int CompareTo(DayOfSchedule other)
        {
            // Order follows the enum's numeric values, from Sunday (0) lowest to Saturday (6)
            // highest.
            return this.dayOfWeek.CompareTo(other.dayOfWeek);
        }

        #endregion

        #region IEquatable<DayOfSchedule> メンバ

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Requires an exact type match, so a boxed DayOfWeek never equals a DayOfSchedule.
            if (obj.GetType() != typeof(DayOfSchedule))
            {
                return false;
            }

            return this.Equals((DayOfSchedule)obj);
        }

        public bool Equals(DayOfSchedule other)
        {
            return this.dayOfWeek == other.dayOfWeek;
        }

        public override int GetHashCode()
        {
            // Equal values share the wrapped enum's hash, which keeps dictionary lookups
            // consistent with Equals.
            return this.dayOfWeek.GetHashCode();
        }

        public static bool operator ==(DayOfSchedule x, DayOfSchedule y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(DayOfSchedule x, DayOfSchedule y)
        {
            return !(x == y);
        }

        #endregion

        /// <summary>
        /// All four conversions are explicit; the ones from int and DayOfWeek go through the
        /// constructors, so they do no range check either.
        /// </summary>
        public static explicit operator int(DayOfSchedule value)
        {
            return (int)value.dayOfWeek;
        }

        public static explicit operator DayOfWeek(DayOfSchedule value)
        {
            return value.dayOfWeek;
        }

        public static explicit operator DayOfSchedule(int value)
        {
            return new DayOfSchedule(value);
        }

        public static explicit operator DayOfSchedule(DayOfWeek value)
        {
            return new DayOfSchedule(value);
        }
    }
}
