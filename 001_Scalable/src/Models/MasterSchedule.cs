/*
 * Holds a named master schedule and its weekly patterns in an observable collection, and decides
 * where a pattern may be placed. Patterns are grouped by the day returned by ToUtcDayOfSchedule.
 * AssignMatch reports whether a pattern fits its day, and AssignPattern then numbers and registers
 * it. The allowed pattern numbers come from the Range attribute on WeeklyScheduleDtoBase.No, and
 * AsSendDto converts the whole schedule back to a DTO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Scalable.Extensions;
using Scalable.Dtos;

namespace Scalable.Models
{
    public class MasterSchedule : NotificationObject, IMasterSchedule
    {
        public MasterSchedule(int id, string name)
            : this(new MasterScheduleDto { Id = id, Name = name, Weeklies = Enumerable.Empty<WeeklyMasterScheduleDto>() })
        {

        }

        public MasterSchedule(MasterScheduleDto dto)
        {
            Id = dto.Id;
            Name = dto.Name;

            // Patterns loaded from the DTO are marked as registered and get display numbers 1, 2,
            // 3… in DTO order.
            var ps = dto.Weeklies.Select(w => new SchedulePattern(w, true)).OfType<ISchedulePattern>().ToList();
            int no = 1;
            foreach (var p in ps)
            {
                p.DisplayNo = no;
                no++;
            }
            patterns = new ObservableCollection<ISchedulePattern>(ps);
        }

        public int Id { get; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        private ObservableCollection<ISchedulePattern> patterns;
        public ObservableCollection<ISchedulePattern> Patterns => patterns;

        /// <summary>
        /// The bounds are read by reflection from the Range attribute's Minimum and Maximum and
        /// parsed with the invariant culture, so changing that attribute changes the limits used
        /// here.
        /// </summary>
        public int MinimumPatternNo => int.Parse(
            typeof(WeeklyScheduleDtoBase)
                .GetTypeInfo()
                .GetDeclaredProperty(nameof(WeeklyScheduleDtoBase.No))
                .GetCustomAttribute<RangeAttribute>()
                .Minimum.ToString(),
            CultureInfo.InvariantCulture);
        public int MaximumPatternNo => int.Parse(
            typeof(WeeklyScheduleDtoBase)
                .GetTypeInfo()
                .GetDeclaredProperty(nameof(WeeklyScheduleDtoBase.No))
                .GetCustomAttribute<RangeAttribute>()
                .Maximum.ToString(),
            CultureInfo.InvariantCulture);

        public Option<ISchedulePattern> GetPattern(DayOfSchedule dayOfSchedule, TimeSpan time)
        {
            // A slot with no pattern throws instead of returning an empty Option.
            var pattern = patterns.FirstOrDefault(p => p.DayOfSchedule == dayOfSchedule && p.Time == time);
            return pattern == null
            ? throw new NullReferenceException("不正なスケジュールパターンが選択されました。")
            : Option.Some<ISchedulePattern>(pattern);
        }

        public Option<ISchedulePattern> CreatePattern(DayOfSchedule dayOfSchedule, TimeSpan time)
        {
            var t = time;
            // Moves the time forward one hour at a time until the slot is free; with 9:00 and
            // 10:00 taken on that day, a request for 9:00 yields 10:00, then 11:00. The result is
            // unregistered and is not added to Patterns.
            while (patterns.Any(p => p.DayOfSchedule == dayOfSchedule && p.Time == t))
            {
                t = t.Add(TimeSpan.FromHours(1));
            }
            return Option.Some<ISchedulePattern>(new SchedulePattern(
                new WeeklyMasterScheduleDto
                {
                    DayOfSchedule = (int)dayOfSchedule,
                    Time = t
                },
                false));
        }

        public Assigning AssignMatch(ISchedulePattern target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // Other patterns are compared by their UTC day, and the target itself is excluded by
            // reference so it does not count against itself when it is re-edited.
            var targetDayOfSchedule = target.Time.ToUtcDayOfSchedule((int)target.DayOfSchedule);
            var targetDaySchedules = patterns
                .Where(p => !ReferenceEquals(p, target) && p.Time.ToUtcDayOfSchedule((int)p.DayOfSchedule) == targetDayOfSchedule)
                .ToArray();
            // Limit is returned when the other patterns on that day already number exactly
            // MaximumPatternNo.
            if (targetDaySchedules.Length == MaximumPatternNo)
            {
                return Assigning.Limit;
            }
            // Overlap is returned when any other pattern on the same UTC day has exactly the
            // target's Time.
            if (!targetDaySchedules.All(p => p.Time != target.Time))
            {
                return Assigning.Overlap;
            }

            return Assigning.Ok;
        }

        public void AssignPattern(ISchedulePattern target)
        {
            target.Determine();

            // Here the target is not excluded, so a registered target counts among the patterns of
            // its own day.
            var targetDayOfSchedule = target.Time.ToUtcDayOfSchedule((int)target.DayOfSchedule);
            var targetDaySchedules = patterns
                .Where(p => p.Time.ToUtcDayOfSchedule((int)p.DayOfSchedule) == targetDayOfSchedule)
                .ToArray();
            var no = MinimumPatternNo;
            // A new number is picked when the target is new or its No is shared; it is the lowest
            // free number from MinimumPatternNo, so taken numbers 1, 2 and 4 with a minimum of 1
            // give 3.
            if (!target.IsRegistered || targetDaySchedules.Count(p => p.No == target.No) > 1)
            {
                while (targetDaySchedules.Any(p => p.No == no))
                {
                    no++;
                }
                target.No = no;
            }

            if (!target.IsRegistered)
            {
                // The display number is the lowest positive value unused across all patterns, not
                // only those on the same day.
                var displayNo = 1;
                while (patterns.Any(p => p.DisplayNo == displayNo))
                {
                    displayNo++;
                }
                target.DisplayNo = displayNo;
                target.IsRegistered = true;
                patterns.Add(target);
            }

            // Raised even when the collection did not change, so bindings on Patterns also refresh
            // after a renumbering.
            RaisePropertyChanged(nameof(Patterns));
        }

        public void DeletePattern(ISchedulePattern target)
        {
            patterns.Remove(target);
            RaisePropertyChanged(nameof(Patterns));
        }

        public MasterScheduleDto AsSendDto()
        {
            return new MasterScheduleDto
            {
                Id = Id,
                Name = Name,
                Weeklies = Patterns.Select(p => p.AsSendDto()),
            };
        }
    }
}
