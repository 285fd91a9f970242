/*
 * Represents one row of a schedule's pattern list. One constructor wraps an existing pattern
 * entry: it copies the entry's number and display number once, syncs DayOfSchedule both ways and
 * exposes its Time. The other constructor makes an add row for a given day, with IsAddItem true
 * and no entry behind it. PerformAdd and PerformEdit are not created here and stay null until a
 * caller assigns them.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class ScheduleViewModel : ViewModelBase
    {
        private readonly ISchedulePattern baseData;
        private INavigationService navigationService;
        private readonly UserTouch touch;

        public ReactiveProperty<DayOfSchedule> DayOfSchedule;
        public ReactiveProperty<bool> LessThanMaxCount { get; set; } = new ReactiveProperty<bool>();

        public ScheduleViewModel(INavigationService navigationService, ISchedulePattern master, UserTouch userTouch)
        {
            baseData = master;
            this.navigationService = navigationService;
            touch = userTouch;
            No = baseData.No;
            DisplayNo = baseData.DisplayNo;
            DayOfSchedule = baseData.ToReactivePropertyAsSynchronized(x => x.DayOfSchedule).AddTo(CompositeDisposable);
            // Time pauses while the touch state marks the pattern as being edited. Model changes
            // are held back, and when IsPatternEdited turns false again the latest time is pushed.
            // For example, a change from 7:00 to 8:00 during editing shows 8:00 once editing ends.
            Time = baseData.ObserveProperty(x => x.Time)
                           .CombineLatest(userTouch.ObserveProperty(x => x.IsPatternEdited), (time, flag) => new { time, flag })
                           .Where( x => !x.flag)
                           .Select(x => x.time)
                           .ToReactiveProperty()
                           .AddTo(CompositeDisposable);
            IsAddItem = false;
        }

        /// <summary>
        /// For an add row, Time stays null and No and DisplayNo stay 0.
        /// </summary>
        public ScheduleViewModel(INavigationService navigationService, DayOfSchedule dayOfSchedule, UserTouch userTouch)
        {
            this.navigationService = navigationService;
            touch = userTouch;
            DayOfSchedule = new ReactiveProperty<DayOfSchedule>(dayOfSchedule);
            IsAddItem = true;
        }

        public int No { get; }
        public int DisplayNo { get; }

        public ReactiveProperty<System.TimeSpan> Time { get; }

        public bool IsAddItem { get; }

        public AsyncReactiveCommand<ScheduleViewModel> PerformAdd { get; set; }

        public AsyncReactiveCommand<ScheduleViewModel> PerformEdit { get; set; }
    }
}
