/*
 * Lists the schedule's assignables and routes the add, edit, view and delete actions for them.
 * Items projects the assignables into ScheduleAssignableViewModel rows without patterns. The list
 * is cleared and reloaded when the selected indoor changes or when the schedule's IsChanged flag
 * turns true. Each per-item action first selects that assignable by Id in the shared touch state,
 * and the edit page, the pattern pages and the delete call then work on that selection. Adding is
 * allowed only for accounts that may edit schedules, and only while fewer than MaxScheduleCount
 * rows exist.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using P = Scalable.Resx.AppResources;

namespace Scalable.ViewModels
{
    public class ScheduleSelectViewModel : ViewModelBase
    {
        private INavigationService navigationService;
        private IFormsDialogService formsDialogService;
        private Schedule schedule;
        private UserTouch touch;
        ScheduleAssignableViewModel selectedSchedule;
        /// <summary>
        /// Add stays enabled up to 32 rows and turns off when the count reaches 33.
        /// </summary>
        private readonly int MaxScheduleCount = 33;
        public ScheduleSelectViewModel(INavigationService navigationService, IFormsDialogService formsDialogService,
                                       Schedule schedule, UserTouch touch, UserAccount account)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.schedule = schedule;
            this.touch = touch;
            // ImmediateScheduler applies source changes on the thread that raised them instead of
            // dispatching them elsewhere.
            Items = schedule.Assignables
                            .ToReadOnlyReactiveCollection(a => new ScheduleAssignableViewModel(a, account, false),
                                                          ImmediateScheduler.Instance).AddTo(CompositeDisposable);
            // LessThanMaxCount and IsEditable are created by their initializers before this
            // constructor body runs, so they can already be set here.
            Items.ObserveProperty(x => x.Count).Subscribe(count => {
                LessThanMaxCount.Value = count < MaxScheduleCount;
            });
            // ObserveProperty pushes the current value on subscribe, so the list loads once at
            // construction and again on each indoor change. It is cleared first so that old rows
            // do not remain.
            touch.ObserveProperty(x => x.SelectedIndoor).Subscribe(async _ =>
            {
                await formsDialogService.DisplayIndicatorAsync(P.LoadingMessage, async () =>
                {
                    schedule.ClearAssignable();
                    await schedule.LoadAssignables(P.None);
                });
            }).AddTo(CompositeDisposable);
            // Starts false and mirrors the schedule's flag; the edit page and the delete action
            // set that flag to true to force a reload.
            IsChanged = schedule.IsChanged.Select(x => x).ToReactiveProperty(false).AddTo(CompositeDisposable);
            IsChanged.Subscribe(async isChanged =>
            {
                // A false value means nothing changed, so there is no reload.
                if (!isChanged)
                    return;
                await formsDialogService.DisplayIndicatorAsync(P.LoadingMessage, async () =>
                {
                    schedule.ClearAssignable();
                    await schedule.LoadAssignables(P.None);
                });
            }).AddTo(CompositeDisposable);
            // Set once from the account; it feeds the can-execute state of the add and edit
            // commands.
            IsEditable.Value = UserAccountExtension.AllowEditSchedule(account);
            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async _ => await navigationService.GoBackAsync());
            // Add can run only while both the permission and the count check are true.
            PerformAdd = IsEditable.CombineLatest(LessThanMaxCount, (ie, ltmc) => ie && ltmc).ToAsyncReactiveCommand();
            PerformAdd.Subscribe(async _ => {
                // Clearing the selection first opens the edit page with no assignable chosen.
                touch.DeselectAssignable();
                await navigationService.NavigateAsync("ScheduleEditPage");});
            // Edit follows the account permission, and rows whose master is not editable are
            // ignored without a message.
            PerformEdit = IsEditable.ToAsyncReactiveCommand<ScheduleAssignableViewModel>();
            PerformEdit.Subscribe(async x => {
                if (x.IsEditable)
                {
                    await touch.SelectAssignable(x.Id);
                    await navigationService.NavigateAsync("ScheduleEditPage");
                }
            });
            // View has no can-execute source. Rows that are not editable do nothing. On idioms
            // other than tablet and phone, the assignable is selected but no page opens.
            PerformView = new AsyncReactiveCommand<ScheduleAssignableViewModel>();
            PerformView.Subscribe(async x =>
            {
                if (x.IsEditable)
                {
                    await touch.SelectAssignable(x.Id);
                    switch (Device.Idiom)
                    {
                        case TargetIdiom.Tablet:
                            await navigationService.NavigateAsync("PatternMasterPage", null, useModalNavigation: true);
                            break;
                        case TargetIdiom.Phone:
                            await navigationService.NavigateAsync("PatternViewForPhonePage");
                            break;
                        default:
                            break;
                    }
                }
            });
            PerformDelete = new Command(DeleteAction);
        }

        /// <summary>
        /// Cancelling the confirmation leaves everything untouched. The assignable is selected
        /// before DeleteSchedule runs, since that call is given no Id. IsChanged is set afterwards
        /// so the list reloads without the deleted row.
        /// </summary>
        private async void DeleteAction(object obj)
        {
            var assignable = (ScheduleAssignableViewModel)obj;
            if (await formsDialogService.DisplayAlertAsync(P.Confirm, P.DeleteScheduleMessage, P.OK, P.Cancel))
            {
                await touch.SelectAssignable(assignable.Id);
                await formsDialogService.DisplayIndicatorAsync(P.LoadingMessage, schedule.DeleteSchedule);
                schedule.IsChanged.Value = true;
            }
        }

        public ReadOnlyObservableCollection<ScheduleAssignableViewModel> Items { get; }

        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsChanged { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> LessThanMaxCount { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Raises a change notification through SetProperty; none of the commands here read it.
        /// </summary>
        public ScheduleAssignableViewModel SelectedSchedule
        {
            get => selectedSchedule;
            set => SetProperty(ref selectedSchedule, value);
        }
        
        public AsyncReactiveCommand PerformBack { get; private set; }

        public AsyncReactiveCommand PerformAdd { get; private set; }
        public AsyncReactiveCommand<ScheduleAssignableViewModel> PerformEdit { get; private set; }
        public AsyncReactiveCommand<ScheduleAssignableViewModel> PerformView { get; private set; }
        public ICommand PerformDelete { get; private set; }
    }
}
