/*
 * Supplies a weekly pattern editor with a fixed list of entries grouped by day of week. Each
 * PatternEditItemViewModel is either a time slot, with Time set, or an add slot, with CanAdd true.
 * The constructor builds the list in code and groups it, so each day holds its time slots followed
 * by one add slot.
 */
using Prism.Navigation;
using Scalable.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Scalable.ViewModels
{
    /// <summary>
    /// Plain auto-properties: setting one raises no change notification by itself, so a bound view
    /// sees only the values present when it reads them.
    /// </summary>
    public class PatternEditItemViewModel : ViewModelBase
    {
        public DayOfWeek DayOfWeek { get; set; }
        public string Time { get; set; }

        public bool CanAdd { get; set; }
    }


    public class PatternEditViewModel : ViewModelBase
    {
        /// <summary>
        /// INavigationService
        /// </summary>
        private INavigationService navigationService;


        /// <summary>
        /// Each group's Key is the day, and its elements are that day's entries in list order. The
        /// groups come from GroupBy and expose no way to add items, so adding a time to a day means
        /// replacing that day's group.
        /// </summary>
        public ObservableCollection<IGrouping<DayOfWeek, PatternEditItemViewModel>> Items { get; private set; }

        public PatternEditViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;

            #region Test Data
            // GroupBy orders groups by the first appearance of each key and keeps items in source
            // order, so the groups run Sunday to Saturday. Monday, for example, yields three
            // entries: 08:00, 13:00 and the add slot, while Sunday and Saturday hold only an add
            // slot. ToList runs the grouping once instead of on every enumeration.
            var items = (new PatternEditItemViewModel[]
            {
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Sunday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Monday,
                    Time = "08:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Monday,
                    Time = "13:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Monday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Tuesday,
                    Time = "09:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Tuesday,
                    Time = "13:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Tuesday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Wednesday,
                    Time = "09:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Wednesday,
                    Time = "13:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Wednesday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Thursday,
                    Time = "09:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Thursday,
                    Time = "13:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Thursday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Friday,
                    Time = "09:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Friday,
                    Time = "13:00"
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Friday,
                    CanAdd = true
                },
                new PatternEditItemViewModel
                {
                    DayOfWeek = DayOfWeek.Saturday,
                    CanAdd = true
                }
            }
            ).GroupBy(item => item.DayOfWeek).ToList();
            #endregion

            // Because the grouped list is copied into an ObservableCollection, adding or removing
            // a whole day group later raises collection change events for a bound view.
            Items = new ObservableCollection<IGrouping<DayOfWeek, PatternEditItemViewModel>>(items);
        }
    }
}
