/*
 * Backs the pattern list page: it shows the schedule assignable chosen in the shared UserTouch and
 * turns taps into UserTouch calls that create or select a pattern before navigating to
 * PatternSettingPage. Every add and edit command keeps the same order, updating UserTouch first so
 * the setting page finds the pattern already chosen when it opens. Appearing clears UserTouch's
 * pattern selection and sets IsPatternEdited to false, and disappearing sets IsPatternEdited back
 * to true.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternViewViewModel : ViewModelBase, IAppearingAware, IDisappearingAware
    {
        INavigationService navigationService;
        readonly UserTouch touch;

        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> ShowAddButton { get; } = new ReactiveProperty<bool>();

        public PatternViewViewModel(INavigationService navigationService, UserTouch touch, UserAccount account)
        {
            this.navigationService = navigationService;
            this.touch = touch;
            // Each value passed on by Choose builds a new ScheduleAssignableViewModel that is
            // added to CompositeDisposable, so earlier instances are disposed only together with
            // this view model. The property is null until the first value arrives.
            SelectedAssignable = this.touch.ObserveProperty(x => x.SelectedAssignable)
                .Choose(x => x)
                .Select(x => new ScheduleAssignableViewModel(x, account, true).AddTo(CompositeDisposable))
                .ToReadOnlyReactiveProperty(null)
                .AddTo(CompositeDisposable);
            PerformAdd = new AsyncReactiveCommand();
            PerformAdd.Subscribe(async _ =>
            {
                this.touch.CreatePattern(DayOfSchedule.Sunday, TimeSpan.Zero);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformChartAdd = new AsyncReactiveCommand<PatternElement>();
            PerformChartAdd.Subscribe(async element =>
            {
                // BeginTime is read as hours, so a BeginTime of 6 gives the new pattern a start
                // time of 06:00.
                var time = TimeSpan.FromHours(element.BeginTime);
                this.touch.CreatePattern(element.DayOfSchedule, time);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformEdit = new AsyncReactiveCommand<PatternElement>();
            PerformEdit.Subscribe(async element =>
            {
                var time = TimeSpan.FromHours(element.BeginTime);
                this.touch.SelectPattern(element.DayOfSchedule, time);
                await this.navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformAddForTablet = new AsyncReactiveCommand<ScheduleViewModel>();
            PerformAddForTablet.Subscribe(async vm =>
            {
                // When LessThanMaxCount is false, the command returns before creating anything, so
                // no pattern is added and no navigation happens.
                if (!vm.LessThanMaxCount.Value) { return; }
                this.touch.CreatePattern(vm.DayOfSchedule.Value, TimeSpan.Zero);
                await navigationService.NavigateAsync("PatternSettingPage");
            });
            PerformEditForTablet = new AsyncReactiveCommand<ScheduleViewModel>();
            PerformEditForTablet.Subscribe(async vm =>
            {
                this.touch.SelectPattern(vm.DayOfSchedule.Value, vm.Time.Value);
                await navigationService.NavigateAsync("PatternSettingPage");
            });

            // Permissions are read once here; later changes to the account are not reflected in
            // these two properties.
            IsEditable.Value = account.AllowEditSchedule();
            ShowAddButton.Value = account.AllowAddSchedule();
        }

        public ReadOnlyReactiveProperty<ScheduleAssignableViewModel> SelectedAssignable { get; }
        public ReadOnlyReactiveProperty<ScheduleAssignableViewModel> SelectedSchedule { get; }
        public AsyncReactiveCommand PerformAdd { get; }
        public AsyncReactiveCommand<PatternElement> PerformChartAdd { get; }
        public AsyncReactiveCommand<PatternElement> PerformEdit { get; }
        public AsyncReactiveCommand<ScheduleViewModel> PerformAddForTablet { get; }
        public AsyncReactiveCommand<ScheduleViewModel> PerformEditForTablet { get; }

        public void OnAppearing()
        {
            touch.DeselectPattern();
            touch.IsPatternEdited = false;
        }

        public void OnDisappearing()
        {
            touch.IsPatternEdited = true;
        }
    }
}
