/*
 * Edits the name of the assignable that is currently selected in the shared touch state. Name
 * starts from that assignable's name, and Save is disabled while the name is blank. Saving checks
 * for a duplicate name through the schedule, saves behind a progress indicator, sets the
 * schedule's IsChanged flag so the selection list reloads, and then navigates back. Appearing
 * turns off indoor selection on the touch state, and disappearing releases its edit state.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Services;
using System.Reactive.Linq;
using P = Scalable.Resx.AppResources;

namespace Scalable.ViewModels
{
    public class ScheduleEditViewModel : ViewModelBase, IAppearingAware, IDisappearingAware
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly Schedule schedule;
        private readonly UserTouch touch;
        public ReactiveProperty<bool> IsEdit { get; } = new ReactiveProperty<bool>(false);

        public ScheduleEditViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, Schedule schedule, UserTouch touch)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.schedule = schedule;
            this.touch = touch;
            // Name takes the selected assignable's name each time the selection changes; it does
            // not follow later renames of that same assignable.
            Name = touch.ObserveProperty(x => x.SelectedAssignable)
                                            .Choose(s => s)
                                            .Select(s => s.Name)
                                            .ToReactiveProperty()
                                            .AddTo(CompositeDisposable);
            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async _ => await navigationService.GoBackAsync());
            // Save is disabled for empty or whitespace-only names, e.g. a name of two spaces.
            var canSave = Name.Select(n => !string.IsNullOrWhiteSpace(n));
            PerformSave = new AsyncReactiveCommand(canSave);
            PerformSave.Subscribe(async _ =>
            {
                // A duplicate name shows an alert and stops before any save, flag change or
                // navigation.
                if(!this.schedule.CanSaveName(Name.Value))
                {
                    await formsDialogService.DisplayAlertAsync("",P.ScheduleNameDuplicatedMessage,P.OK);
                    return;
                }
                await formsDialogService.DisplayIndicatorAsync(P.SavingMessage,async ()=> await this.schedule.SaveScheduleName(Name.Value));
                // Set only after the save finishes; the selection list reloads its rows when this
                // turns true.
                this.schedule.IsChanged.Value = true;
                await navigationService.GoBackAsync();
            });
        }
        public ReactiveProperty<string> Name { get; }
        public AsyncReactiveCommand PerformBack { get; private set; }
        public AsyncReactiveCommand PerformSave { get; private set; }

        public void OnAppearing()
        {
            touch.IndoorsSelectable = false;
        }

        public void OnDisappearing()
        {
            touch.ReleaseEditState();
        }
    }
}
