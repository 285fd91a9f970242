/*
 * Declares a schedule as offered to one unit: ids, name, assigned and enabled flags, and its
 * master schedule.
 */
using System.ComponentModel;

namespace Scalable.Models
{
    public interface IScheduleAssignable : INotifyPropertyChanged
    {
        int UnitId { get; }
        int ScheduleId { get; }
        string Name { get; }
        bool IsAssigned { get; set; }
        bool IsEnabled { get; set; }

        bool MasterIsEditable { get; }
        IMasterSchedule Master { get; }
    }
}
