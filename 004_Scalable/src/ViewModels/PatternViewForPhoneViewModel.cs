/*
 * Drives a phone screen that shows the selected schedule's patterns grouped into seven day
 * collections, Sunday through Saturday, each a list of rows sorted by time. The constructor wires
 * commands that create or select a pattern on the shared touch object and then navigate to the
 * pattern setting page. Initialize fills the day collections from the selected schedule and keeps
 * them in step with its pattern collection's add and remove events. Appearing clears the touch
 * object's selected pattern and edited flag, and disappearing sets the flag.
 */
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternViewForPhoneViewModel : ViewModelBase, IAppearingAware, IDisappearingAware
    {

        private INavigationService navigationService;
        private readonly UserTouch touch;
        private readonly UserAccount account;
        /// <summary>
        /// Upper limit of pattern rows per day; CreateItem compares it against the day's count
        /// minus the add row.
        /// </summary>
        private readonly Int32 MaxScheduleCount = 10;

        public ReactiveProperty<Boolean> IsPatternEdited { get; private set; } = new ReactiveProperty<Boolean>(false);

        public ReactiveProperty<Boolean> IsEditable { get; } = new ReactiveProperty<Boolean>();
        public ReactiveProperty<Boolean> ShowAddButton { get; } = new ReactiveProperty<Boolean>();
        public ReactiveProperty<Boolean> ShowList { get; } = new ReactiveProperty<Boolean>(true);
        public ReactiveProperty<String> IconSource { get; } = new ReactiveProperty<String>();

        public PatternViewForPhoneViewModel(
            INavigationService navigationService,
            UserTouch touch,
            UserAccount account)
        {
            this.navigationService = navigationService;
            this.touch = touch;
            this.account = account;
            // One collection per day in Sunday-to-Saturday order; later lookups use First by day,
            // so a pattern whose day is not among these seven would throw.
            Items = new ObservableCollection<PatternCollection>()
            {
                new PatternCollection(DayOfSchedule.Sunday),
                new PatternCollection(DayOfSchedule.Monday),
                new PatternCollection(DayOfSchedule.Tuesday),
                new PatternCollection(DayOfSchedule.Wednesday),
                new PatternCollection(DayOfSchedule.Thursday),
                new PatternCollection(DayOfSchedule.Friday),
                new PatternCollection(DayOfSchedule.Saturday),
            };
            // Null selections are dropped, so this keeps the last non-null assignable, wrapped in
            // a view model tied to the account.
            SelectedAssignable = touch
                .ObserveProperty(x => x.SelectedAssignable)
                .Choose(x => x) // Nullを除外する
                .Select(x => new ScheduleAssignableViewModel(x, account, true).AddTo(CompositeDisposable))
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            PerformSwitch = new ReactiveCommand();
            PerformSwitch.Subscribe(_ =>
            {
                ShowList.Value = !ShowList.Value;
                IconSource.Value = ShowList.Value ? "Extend_ic.png" : "Shorten_ic.png";
            });
            // The switch subscription only runs when the command executes, so the initial icon is
            // set here; with ShowList starting true it is Extend_ic.png.
            IconSource.Value = ShowList.Value ? "Extend_ic.png" : "Shorten_ic.png";
            PerformAdd = new AsyncReactiveCommand();
            PerformAdd.Subscribe(async _ =>
            {
                // A pattern created from the header button defaults to Sunday at 00:00; the
                // setting page reads it from the touch object.
                touch.CreatePattern(DayOfSchedule.Sunday, TimeSpan.Zero);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformChartAdd = new AsyncReactiveCommand<PatternElement>();
            PerformChartAdd.Subscribe(async (element) =>
            {
                // BeginTime is in hours, so a chart cell with BeginTime 9 creates a pattern
                // starting at 09:00.
                TimeSpan span = TimeSpan.FromHours(element.BeginTime);
                touch.CreatePattern(element.DayOfSchedule, span);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformListAdd = new AsyncReactiveCommand<ScheduleViewModel>();
            PerformListAdd.Subscribe(async vm =>
            {
                // LessThanMaxCount is set on rows built by CreateItem, so this guard reads the
                // flag tracked from that day's row count.
                if (!vm.LessThanMaxCount.Value)
                {
                    // スケジュールの数が最大数に満たない場合のみ
                    return;
                }
                touch.CreatePattern(vm.DayOfSchedule.Value, TimeSpan.Zero);
                await navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformListEdit = new AsyncReactiveCommand<ScheduleViewModel>();
            PerformListEdit.Subscribe(async vm =>
            {
                // List rows identify their pattern by day and time, so the touch object selects it
                // before the setting page opens.
                touch.SelectPattern(vm.DayOfSchedule.Value, vm.Time.Value);
                await navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformChartEdit = new AsyncReactiveCommand<PatternElement>();
            PerformChartEdit.Subscribe(async (element) =>
            {
                TimeSpan span = TimeSpan.FromHours(element.BeginTime);
                touch.SelectPattern(element.DayOfSchedule, span);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });

            IsEditable.Value = account.AllowEditSchedule();
            ShowAddButton.Value = account.AllowAddSchedule();

            // Initialize must run after the list commands exist, because the rows it builds copy
            // PerformListAdd and PerformListEdit.
            Initialize();
        }

        public void Initialize()
        {
            // Same non-null filter as SelectedAssignable, but keeping the raw assignable so its
            // Master patterns can be read.
            SelectedSchedule = touch
            .ObserveProperty(x => x.SelectedAssignable)
            .Choose(x => x)
            .ToReactiveProperty()
            .AddTo(CompositeDisposable);

            SelectedSchedule.Subscribe(x =>
            {
                // Patterns are appended to their day's collection in ascending time order.
                foreach (var pattern in x.Master.Patterns.OrderBy(h => h.Time).ToList())
                {
                    var day = Items.First(i => i.DayOfSchedule == pattern.DayOfSchedule);
                    AddItem(pattern, day);
                }
            })
            .AddTo(CompositeDisposable);

            if (account.AllowEditSchedule())
            {
                // 登録可能ならグラフにスケジュール追加マークを表示する
                foreach (var day in Items)
                {
                    // One add row per day; the sort in AddItem places rows whose IsAddItem is true
                    // after the rest, because false compares lower than true.
                    day.Add(CreateItem(day.DayOfSchedule));
                }
            }

            // スケジュールが追加・削除された時
            SelectedSchedule
                .Select(x => x.Master.Patterns)
                .Subscribe(x =>
                {
                    // A handler is attached to each newly selected schedule's Patterns; only the
                    // first entry of NewItems or OldItems is handled, and other actions such as
                    // Reset are ignored.
                    x.CollectionChanged += (s, e) =>
                    {
                        switch (e.Action)
                        {
                            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                                {
                                    var newSchedule = (ISchedulePattern)e.NewItems[0];
                                    var dayOfSchedule = Items.First(i => i.DayOfSchedule == newSchedule.DayOfSchedule);
                                    // AddItem appends the row, and the Time subscription re-sorts
                                    // the day.
                                    AddItem(newSchedule, dayOfSchedule);
                                }
                                break;
                            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                                var oldSchedule = (ISchedulePattern)e.OldItems[0];
                                var oldDayOfSchedule = Items.First(i => i.DayOfSchedule == oldSchedule.DayOfSchedule);
                                // The removed row is matched by DisplayNo and day rather than by
                                // reference; First throws if no row matches.
                                var target = oldDayOfSchedule.First(sch => sch.DisplayNo == oldSchedule.DisplayNo && sch.DayOfSchedule.Value == oldSchedule.DayOfSchedule);
                                oldDayOfSchedule.Remove(target);
                                break;
                            default:
                                break;
                        }
                    };
                })
                .AddTo(CompositeDisposable);
        }

        public ReadOnlyReactiveProperty<ScheduleAssignableViewModel> SelectedAssignable { get; }
        public ReactiveProperty<IScheduleAssignable> SelectedSchedule { get; set; }

        public ObservableCollection<PatternCollection> Items { get; private set; }

        public AsyncReactiveCommand PerformBack { get; set; }
        public AsyncReactiveCommand PerformAdd { get; }
        public AsyncReactiveCommand<PatternElement> PerformChartAdd { get; }
        public AsyncReactiveCommand<ScheduleViewModel> PerformListAdd { get; set; }
        public AsyncReactiveCommand<PatternElement> PerformChartEdit { get; set; }
        public AsyncReactiveCommand<ScheduleViewModel> PerformListEdit { get; set; }
        public ReactiveCommand PerformSwitch { get; set; }

        ScheduleViewModel CreateItem(DayOfSchedule dayOfSchedule)
        {
            // Starts false and is updated whenever the day collection's Count changes.
            var lessThanMaxCount = new ReactiveProperty<Boolean>();
            PatternCollection dayOfSchedules = Items.First(x => x.DayOfSchedule.Equals(dayOfSchedule));

            dayOfSchedules
                .ObserveProperty(x => x.Count)
                .Subscribe(count =>
                {
                    // The minus one discounts the add row: a count of 10 means 9 patterns, 9 < 10,
                    // so adding stays allowed; at a count of 11 it becomes false.
                    lessThanMaxCount.Value = count - 1 < MaxScheduleCount;
                });

            return new ScheduleViewModel(navigationService, dayOfSchedule, touch)
            {
                PerformAdd = PerformListAdd,
                LessThanMaxCount = lessThanMaxCount
            };
        }

        void AddItem(ISchedulePattern schedulePattern, ObservableCollection<ScheduleViewModel> collection)
        {
            // Pattern rows get the shared edit command, so tapping one runs PerformListEdit.
            var vm = new ScheduleViewModel(navigationService, schedulePattern, touch)
            {
                PerformEdit = PerformListEdit
            };
            collection.Add(vm);

            // 時刻が更新されたら、ソートして整列表示する
            vm.Time
                .Subscribe(_ =>
                {
                    // The day is looked up again from the row's current day value rather than from
                    // the collection passed in.
                    var dayOfSchedule = Items.First(i => i.DayOfSchedule == vm.DayOfSchedule.Value);
                    dayOfSchedule.Sort((d, b) =>
                    {
                        // スケジュールを追加するアイテムの場合
                        int compare = d.IsAddItem.CompareTo(b.IsAddItem);
                        if (compare != 0)
                        {
                            // アイテムの比較のみもどす
                            return compare;
                        }
                        return d.Time.Value.CompareTo(b.Time.Value);
                    });
                });
        }

        public void OnAppearing()
        {
            // 編集中のスケジュールを解除する
            touch.DeselectPattern();
            // Cleared on return to this screen and set on leaving, so the flag is true while
            // another page is shown.
            touch.IsPatternEdited = false;
        }

        public void OnDisappearing()
        {
            touch.IsPatternEdited = true;
        }

        /// <summary>
        /// A day's rows tagged with their DayOfSchedule, so lookups over Items can find the
        /// collection for a pattern's day.
        /// </summary>
        public class PatternCollection : ObservableCollection<ScheduleViewModel>
        {
            public PatternCollection(DayOfSchedule dayOfSchedule)
            {
                this.DayOfSchedule = dayOfSchedule;
            }
            public DayOfSchedule DayOfSchedule { get; private set; }
        }
    }
}
