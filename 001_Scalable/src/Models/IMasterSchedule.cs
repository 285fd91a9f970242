/*
 * Declares a named schedule that holds an observable list of patterns. Patterns are looked up or
 * created by day and time, then matched, assigned or deleted. The schedule converts to a DTO for
 * sending.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Scalable.Dtos;

namespace Scalable.Models
{
    public interface IMasterSchedule : INotifyPropertyChanged
    {
        int Id { get; }
        string Name { get; set; }
        ObservableCollection<ISchedulePattern> Patterns { get; }

        Option<ISchedulePattern> GetPattern(DayOfSchedule dayOfSchedule, System.TimeSpan time);
        Option<ISchedulePattern> CreatePattern(DayOfSchedule dayOfSchedule, System.TimeSpan time);

        Assigning AssignMatch(ISchedulePattern target);
        void AssignPattern(ISchedulePattern target);
        void DeletePattern(ISchedulePattern target);

        MasterScheduleDto AsSendDto();
    }
}
