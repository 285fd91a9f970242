/*
 * Builds a per-weekday list of schedule-pattern rows for the assignable selected in UserTouch.
 * Items holds seven PatternCollection groups, Sunday to Saturday. SelectedSchedule is created only
 * in Initialize, so Initialize must run after construction. It fills the groups from the master's
 * Patterns ordered by Time, appends an add row to each day when the account may edit, and mirrors
 * later Add and Remove events. Each pattern row re-sorts its day's group whenever its Time
 * changes.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Navigation;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class PatternListViewModel : ViewModelBase
    {
        
        /// <summary>
        /// One day's rows; DayOfSchedule is the key that the First lookups use to find a group.
        /// </summary>
        public class PatternCollection: ObservableCollection<ScheduleViewModel>
        {
            public PatternCollection(DayOfSchedule dayOfSchedule)
            {
                this.DayOfSchedule = dayOfSchedule;
            }

            public DayOfSchedule DayOfSchedule { get; private set; }
        }

        INavigationService navigationService;
        
        readonly UserTouch touch;
        readonly UserAccount account;

        /// <summary>
        /// Largest number of pattern rows per day; CreateItem leaves the add row out of this count.
        /// </summary>
        readonly int MaxScheduleCount = 10;

        public PatternListViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserSetting setting, UserTouch touch, UserAccount account)
        {
            this.navigationService = navigationService;
            this.touch = touch;
            this.account = account;

            this.Items = new ObservableCollection<PatternCollection>
            {
                new PatternCollection(DayOfSchedule.Sunday),
                new PatternCollection(DayOfSchedule.Monday),
                new PatternCollection(DayOfSchedule.Tuesday),
                new PatternCollection(DayOfSchedule.Wednesday),
                new PatternCollection(DayOfSchedule.Thursday),
                new PatternCollection(DayOfSchedule.Friday),
                new PatternCollection(DayOfSchedule.Saturday),
            };

            this.IsPatternEdited = touch.ObserveProperty(x => x.IsPatternEdited)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
        }

        public void Initialize()
        {
            this.SelectedSchedule = touch
                .ObserveProperty(x => x.SelectedAssignable)
                .Choose(x => x)
                .ToReactiveProperty();

            // Adds each pattern of the emitted assignable to the group for its day; First throws
            // if no group matches that day.
            this.SelectedSchedule
                .Subscribe(x =>
                {
                    foreach (var pattern in x.Master.Patterns.OrderBy(h => h.Time).ToList())
                    {
                        var y = this.Items.First(i => i.DayOfSchedule == pattern.DayOfSchedule);
                        this.AddItem(pattern, y);
                    }
                })
                .AddTo(CompositeDisposable);

            // The add rows are appended after the pattern rows, so each add row starts at the end
            // of its day.
            if (account.AllowEditSchedule())
            {
                foreach (var items in Items)
                {
                    items.Add(this.CreateItem(items.DayOfSchedule));
                }
            }

            // Do attaches a CollectionChanged handler to the Patterns collection of each emitted
            // assignable, so later edits to the master reach the rows.
            this.SelectedSchedule
                .Select(x => x.Master.Patterns)
                .Do(x => x.CollectionChanged += (s, e) =>
                {
                    switch (e.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            {
                                // Only the first item of an event is handled, so an event carrying
                                // several new patterns adds one row.
                                var newSchedule = (ISchedulePattern)e.NewItems[0];
                                var matchCollection = this.Items.First(i => i.DayOfSchedule == newSchedule.DayOfSchedule);
                                this.AddItem(newSchedule, matchCollection);
                            }
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            {
                                var oldSchedule = (ISchedulePattern)e.OldItems[0];
                                var matchCollection = this.Items.First(i => i.DayOfSchedule == oldSchedule.DayOfSchedule);
                                // Finds the row by DisplayNo and day; First throws if no row
                                // matches, and the add row is not expected to match.
                                var removeSchedule = matchCollection.First(sch => sch.DisplayNo == oldSchedule.DisplayNo && sch.DayOfSchedule.Value == oldSchedule.DayOfSchedule);
                                matchCollection.Remove(removeSchedule);
                            }
                            break;
                        default:
                            break;
                    }
                })
                .Subscribe()
                .AddTo(CompositeDisposable);
        }

        

        public ReactiveProperty<IScheduleAssignable> SelectedSchedule { get; set; }
        public ObservableCollection<PatternCollection> Items { get; private set; }

        // Set by PatternMasterPage after the list page is bound, so the change is announced.
        AsyncReactiveCommand performBack;
        public AsyncReactiveCommand PerformBack { get { return performBack; } set { SetProperty(ref performBack, value); } }
        public AsyncReactiveCommand<ScheduleViewModel> PerformAdd { get; set; }
        public AsyncReactiveCommand<ScheduleViewModel> PerformEdit { get; set; }

        public ReadOnlyReactiveProperty<bool> IsPatternEdited { get; private set; }

        ScheduleViewModel CreateItem(DayOfSchedule dayOfSchedule)
        {
            // Backs the add row's LessThanMaxCount and is updated on every Count change of the
            // day's group.
            var lessThanMaxCount = new ReactiveProperty<bool>();
            var items = this.Items.First(x => x.DayOfSchedule.Equals(dayOfSchedule));
            // Count includes the add row, so count - 1 is the number of patterns. For example, 10
            // patterns plus the add row give count 11, and 10 < 10 is false, so adding is
            // disabled.
            items.ObserveProperty(x => x.Count)
                .Subscribe(count => lessThanMaxCount.Value = count - 1 < MaxScheduleCount);

            // The row takes the PerformAdd value held at creation time; assigning PerformAdd later
            // does not reach rows that already exist.
            return new ScheduleViewModel(this.navigationService, dayOfSchedule, touch)
            {
                PerformAdd = this.PerformAdd,
                LessThanMaxCount = lessThanMaxCount,
            };
        }

        void AddItem(ISchedulePattern schedulePattern, ObservableCollection<ScheduleViewModel> collection)
        {
            // Like CreateItem, takes PerformEdit as it is when the row is built.
            ScheduleViewModel vm = new ScheduleViewModel(this.navigationService, schedulePattern, touch)
            {
                PerformEdit = this.PerformEdit,
            };
            collection.Add(vm);
            // Each Time emission re-sorts the row's day group, so editing a pattern's time moves
            // the row to its place.
            vm.Time.Subscribe(_ =>
            {
                var item = Items.First(i => i.DayOfSchedule == vm.DayOfSchedule.Value);
                item.Sort((d, b) =>
                {
                    // false orders before true, so pattern rows come first in Time order and the
                    // add row stays last.
                    var compare = d.IsAddItem.CompareTo(b.IsAddItem);
                    return compare != 0 ? compare : d.Time.Value.CompareTo(b.Time.Value);
                });
            });
        }
    }
}
