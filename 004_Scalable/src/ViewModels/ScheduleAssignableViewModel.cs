/*
 * Wraps one schedule assignable for display. IsAssigned and IsEnabled stay two-way synced with the
 * model, and its Name is mirrored one way. When patterns are requested, the master's pattern
 * entries are turned into PatternElement spans per day: entries are sorted by day and time,
 * grouped by day and walked in adjacent pairs, and each day's last entry is handled on its own so
 * an Off can run to 24:00. The delete and info button flags combine the account's schedule
 * permissions with whether the master is editable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class ScheduleAssignableViewModel : ViewModelBase
    {
        IScheduleAssignable assignable;
        UserAccount account;
        public ScheduleAssignableViewModel(IScheduleAssignable assignable, UserAccount account, bool loadPattern = true)
        {
            this.assignable = assignable;
            this.account = account;
            // Two-way: a value set from the view is written back to the assignable's IsAssigned,
            // and model changes flow into the property.
            IsAssigned = assignable.ToReactivePropertyAsSynchronized(x => x.IsAssigned).AddTo(CompositeDisposable);
            IsEnabled = assignable.ToReactivePropertyAsSynchronized(x => x.IsEnabled).AddTo(CompositeDisposable);
            // One-way only, so assigning Name here does not change the assignable.
            Name = assignable.ObserveProperty(x => x.Name).ToReactiveProperty().AddTo(CompositeDisposable);
            // With loadPattern false, Patterns stays null; the selection list builds its rows this
            // way.
            if (loadPattern)
            {
                // Rebuilt from scratch each time the master raises a change for Patterns, so bound
                // views get a whole new sequence rather than edits to the old one.
                Patterns = assignable.Master.ObserveProperty(x => x.Patterns)
                                    .Select(patterns =>
                                    {
                            //日、時刻の昇順ソート
                            var patternsByDay = patterns.OrderBy(p => p.DayOfSchedule)
                                                        .ThenBy(p => p.Time)
                                                        .GroupBy(p => p.DayOfSchedule)
                                                        .ToArray();
                                        var elements = new List<PatternElement>();
                                        // Once the day loop has run, isDayStart is true at the start
                                        // of every day, so a day that opens with Off is drawn as a
                                        // zero-width mark instead of an Off span.
                                        var isDayStart = false;
                                        foreach (var item in patternsByDay)
                                        {
                                            // Materialized once because both the pair walk and the
                                            // last-entry step read it.
                                            var patternsArray = item.ToArray();
                                            isDayStart = true;
                                            // Each window holds an entry and the one after it, so
                                            // the day's last entry is never current here and gets
                                            // its own step after the loop.
                                            foreach (var pattern in patternsArray.Windowed(2))
                                            {
                                                var current = pattern[0];
                                                var next = pattern[1];
                                                PatternElement element;
                                                // On entries and a leading Off become zero-width
                                                // marks (start equals end); any later Off gets a bar
                                                // to the next entry, e.g. On at 7:00, Off
                                                // at 8:00, then On at 9:30 gives 8.0 to 9.5.
                                                if (current.OnOff == PatternRunStop.On || (isDayStart && current.OnOff == PatternRunStop.Off))
                                                {
                                                    //見る場所に影響するのでOnは塗り潰し
                                                    element = new PatternElement(current.DayOfSchedule, current.Time.TotalHours, current.Time.TotalHours, current.Mode);
                                                    // Cleared after the first pair, so only a day's
                                                    // first entry can take the leading-Off mark.
                                                    isDayStart = false;
                                                }
                                                else
                                                {
                                                    element = new PatternElement(current.DayOfSchedule, current.Time.TotalHours, next.Time.TotalHours, current.Mode);
                                                    isDayStart = false;
                                                }
                                                elements.Add(element);
                                            }
                                    //最後の要素
                                    if (patternsArray.Length != 0)
                                            {
                                                // The last entry has no next time, so an Off span
                                                // ends at 24.0 instead.
                                                var last = patternsArray.Last();
                                                PatternElement lastElement;
                                                // The extra tests make a day whose only entry is Off
                                                // draw as a mark rather than as Off until midnight.
                                                // Times here are hours plus minutes over 60, so
                                                // seconds are left out. For example, an Off at 22:30
                                                // after earlier entries gives a span from 22.5 to
                                                // 24.0.
                                                if (last.OnOff == PatternRunStop.On || (isDayStart && last.OnOff == PatternRunStop.Off) || (patternsArray.Length == 1 && last.OnOff == PatternRunStop.Off))
                                                {
                                            //終日Onの場合、見る場所に影響するので塗り潰し
                                            lastElement = new PatternElement(last.DayOfSchedule, last.Time.Hours + last.Time.Minutes/60d , last.Time.Hours + last.Time.Minutes/60d, last.Mode);
                                                }
                                                else
                                                {
                                            //終日Offの場合
                                            lastElement = new PatternElement(last.DayOfSchedule, last.Time.Hours + last.Time.Minutes /60d , 24.0d, last.Mode);
                                                }
                                                elements.Add(lastElement);
                                            }
                                        }
                                        // Elements come out in day order, and within a day in the
                                        // time order of their entries.
                                        return elements.AsEnumerable();
                                    })
                                    .ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
            }
        }
        /// <summary>
        /// The selection list passes this Id to the touch state when it selects an assignable.
        /// </summary>
        public int Id => assignable.ScheduleId;
        public ReactiveProperty<bool> IsAssigned { get; }
        public ReactiveProperty<bool> IsEnabled { get; }
        public ReactiveProperty<string> Name { get; }
        public ReadOnlyReactiveProperty<IEnumerable<PatternElement>> Patterns { get; }
        public bool IsEditable => assignable.MasterIsEditable;
        /// <summary>
        /// Both button flags are computed on each read and raise no change notification, so a later
        /// change to the account or master does not update a bound view by itself.
        /// </summary>
        public bool ShowDeleteButton => UserAccountExtension.AllowDeleteSchedule(account) && IsEditable;
        public bool ShowInfoButton => UserAccountExtension.AllowEditSchedule(account) && IsEditable;
    }
}
