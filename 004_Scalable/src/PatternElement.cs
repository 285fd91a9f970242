/*
 * Immutable schedule entry holding a day, a begin time, an end time and a run mode.
 */
namespace Scalable
{
    public class PatternElement
    {
        public PatternElement(DayOfSchedule dayOfSchedule, double beginTime, double endTime, PatternRunMode mode)
        {
            this.DayOfSchedule = dayOfSchedule;
            this.BeginTime = beginTime;
            this.EndTime = endTime;
            this.Mode = mode;
        }

        public DayOfSchedule DayOfSchedule { get; }
        public double BeginTime { get; }
        public double EndTime { get; }
        public PatternRunMode Mode { get; }

        /// <summary>
        /// Joins the four values with spaces, for diagnostic output.
        /// </summary>
        public override string ToString()
        {
            return $"{DayOfSchedule} {BeginTime} {EndTime} {Mode}";
        }
    }
}
