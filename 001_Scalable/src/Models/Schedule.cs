/*
 * Keeps the schedule list for the indoor unit selected in the user-touch state and carries out
 * schedule and pattern edits on it. Each edit reads the current selections from the touch object,
 * updates the master schedule and persists it through the schedule service, then releases the edit
 * state or deselects the pattern. Changing the selected indoor unit clears the list and the
 * service cache, which lets the next LoadAssignables fetch again.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Services;

namespace Scalable.Models
{
    public class Schedule : NotificationObject
    {
        /// <summary>
        /// Set to false after each load; no other code here sets it.
        /// </summary>
        public ReactiveProperty<bool> IsChanged = new ReactiveProperty<bool>();

        private readonly UserTouch touch;
        private readonly IScheduleService scheduleService;

        private ObservableCollection<IScheduleAssignable> assignablesSource;
        private ReadOnlyObservableCollection<IScheduleAssignable> assignables;

        public Schedule(UserTouch touch, IScheduleService scheduleService)
        {
            this.touch = touch;
            this.scheduleService = scheduleService;

            assignablesSource = new ObservableCollection<IScheduleAssignable>();
            assignables = new ReadOnlyObservableCollection<IScheduleAssignable>(assignablesSource);
            // Every change of the selected indoor unit empties the list and the service cache.
            this.touch.ObserveProperty(x => x.SelectedIndoor)
                .Subscribe(_ => ClearAssignable());
        }

        public ReadOnlyObservableCollection<IScheduleAssignable> Assignables => assignables;

        public async Task LoadAssignables(string noneName)
        {
            // Loading does nothing while the list holds items, so a reload needs ClearAssignable
            // first.
            if (!assignablesSource.IsEmpty())
            {
                return;
            }

            // With no indoor unit selected, the list stays empty.
            var assigns = await touch.SelectedIndoor.Match(
                async indoor => await scheduleService.LoadScheduleAssgins(indoor.Id, noneName),
                () => Task.FromResult(Enumerable.Empty<IScheduleAssignable>()));
            foreach (var assign in assigns)
            {
                assignablesSource.Add(assign);
            }
            IsChanged.Value = false;
        }

        public void ClearAssignable()
        {
            scheduleService.ClearScheduleCache();
            assignablesSource.Clear();
        }

        public bool CanSaveName(string name)
        {
            // With no schedule selected, the name is checked against schedule id 0.
            return touch.SelectedAssignable.Match(
                assignable => scheduleService.CanSaveName(name, assignable.ScheduleId),
                () => scheduleService.CanSaveName(name, 0));
        }

        public async Task SaveScheduleName(string name)
        {
            // Renames and saves the selected schedule; with none selected, a new schedule is
            // created for the selected unit, and with neither selected nothing is saved.
            await touch.SelectedAssignable.Match(
                async assignable =>
                {
                    assignable.Master.Name = name;
                    await scheduleService.UpdateMasterSchedule(assignable.Master);
                },
                async () => await touch.SelectedIndoor.Match(
                    async indoor =>
                    {
                        await scheduleService.CreateSchedule(name, indoor.Id);
                    }, () => Task.FromResult(0)));
            // The edit state is released in every branch, including the one where nothing was
            // saved.
            touch.ReleaseEditState();
        }

        public async Task DeleteSchedule()
        {
            await touch.SelectedAssignable.Match(
                assignable =>
                {
                    // Removed from the local list before the service delete; First throws if no
                    // listed item has this schedule id.
                    var target = assignables.First(a => a.ScheduleId == assignable.ScheduleId);
                    assignablesSource.Remove(target);
                    return scheduleService.DeleteSchedule(assignable.ScheduleId);
                },
                () => Task.FromResult(0));
            touch.ReleaseEditState();
        }

        public Assigning AssignMatch()
        {
            // Returns None unless both a schedule and a pattern are selected.
            return touch.SelectedAssignable.Match(
                assignable => touch.SelectedPattern.Match(
                    target => assignable.Master.AssignMatch(target),
                    () => Assigning.None),
                () => Assigning.None);
        }

        public async Task SavePattern()
        {
            await touch.SelectedAssignable.Match(
                async assignable =>
                {
                    // The master is saved even when no pattern is selected.
                    touch.SelectedPattern.Match(pattern => assignable.Master.AssignPattern(pattern), () => { });
                    await scheduleService.UpdateMasterSchedule(assignable.Master);
                },
                () => Task.FromResult(0));
            // The pattern is deselected after every save attempt.
            touch.DeselectPattern();
        }

        public async Task DeletePattern()
        {
            await touch.SelectedAssignable.Match(
                async assignable =>
                {
                    // The master is saved even when no pattern is selected, and the pattern is
                    // then deselected.
                    touch.SelectedPattern.Match(pattern => assignable.Master.DeletePattern(pattern), () => { });
                    await scheduleService.UpdateMasterSchedule(assignable.Master);
                },
                () => Task.FromResult(0));
            touch.DeselectPattern();
        }
    }
}
