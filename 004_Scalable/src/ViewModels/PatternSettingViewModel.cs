/*
 * Drives the pattern edit screen by building a PatternViewModel from the assignable target and
 * pattern selected in UserTouch. Saving is enabled only while that view model reports changes, and
 * each setting group opens on its own page. Saving first asks the Schedule whether the assignment
 * is valid and shows an alert instead on Limit or Overlap; otherwise it saves under a progress
 * indicator and goes back. Editing rights are read from the account once during construction and
 * gate every setting command, while deletion also needs the pattern to be registered.
 */
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using Prism.Navigation;
using System;
using System.Linq;


namespace Scalable.ViewModels
{
    public class PatternSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// These are kept in fields because the command handlers use them after the constructor
        /// returns.
        /// </summary>
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly Schedule schedule;
        private readonly UserTouch touch;

        /// <summary>
        /// Rebuilt whenever either the selected assignable or the selected pattern changes, once
        /// both have a value. Each new PatternViewModel is disposed together with this view model,
        /// not when it is replaced.
        /// </summary>
        public ReactiveProperty<PatternViewModel> SelectedPattern { get; }

        /// <summary>
        /// Set from the account's schedule edit permission in the constructor; nothing shown
        /// changes it afterwards.
        /// </summary>
        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();

        public ReadOnlyReactiveProperty<bool> IsRegistered { get; }

        /// <summary>
        /// True only for a registered pattern while editing is allowed; it gates PerformDelete.
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsEdit { get; }


        public AsyncReactiveCommand PerformSave { get; }

        public AsyncReactiveCommand PerformDelete { get; }

        public AsyncReactiveCommand PerformDayOfScheduleSetting { get; }
        public AsyncReactiveCommand PerformTimeSetting { get; }
        public AsyncReactiveCommand PerformOnOffSetting { get; }
        public AsyncReactiveCommand PerformModeSetting { get; }

        public AsyncReactiveCommand PerformTemperatureSetting { get; }

        public AsyncReactiveCommand PerformInhibitSetting { get; }
        public AsyncReactiveCommand PerformReturnBackSetting { get; }

        public AsyncReactiveCommand PerformSaveSetting { get; }

        public AsyncReactiveCommand PerformVentilationSetting { get; }


        public PatternSettingViewModel(
            INavigationService navigationService
            , IFormsDialogService formsDialogService
            , Schedule schedule
            , UserSetting setting
            , UserTouch touch
            , UserAccount account)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.schedule = schedule;
            this.touch = touch;
            //**スケジュールパターンを取得
            this.SelectedPattern = this.touch.ObserveProperty(x => x.SelectedAssignable)
                .Choose(x => x)
                .CombineLatest(
                     this.touch.ObserveProperty(x => x.SelectedPattern).Choose(x => x),
                     (s, p) => new PatternViewModel(s.Master, p, setting).AddTo(this.CompositeDisposable))
                .ToReactiveProperty()
                .AddTo(this.CompositeDisposable);

            // Switch follows only the current PatternViewModel's IsChanged, so the command's
            // enabled state reflects the pattern on screen rather than earlier ones.
            this.PerformSave = this.SelectedPattern.Select((s) => s.IsChanged).Switch()
                .ToAsyncReactiveCommand().AddTo(this.CompositeDisposable);

            this.PerformSave.Subscribe(async a =>
            {
                // On Limit or Overlap the alert is the only outcome: nothing is saved and the page
                // stays open so the pattern can be adjusted.
                switch (this.schedule.AssignMatch())
                {
                    case Assigning.Limit:
                        await this.formsDialogService.DisplayAlertAsync(AppResources.Confirm,
                            AppResources.ScheduleOverPatternMessage, AppResources.OK);
                        break;

                    case Assigning.Overlap:
                        await this.formsDialogService.DisplayAlertAsync(AppResources.Confirm,
                            AppResources.ScheduleDuplicatedMessage, AppResources.OK);
                        break;

                    default:
                        // Navigating back waits until SavePattern has finished inside the
                        // indicator.
                        await this.formsDialogService.DisplayIndicatorAsync(AppResources.SavingMessage, async () => await this.schedule.SavePattern());
                        await this.navigationService.GoBackAsync();
                        break;
                }
            });

            this.IsEditable.Value = account.AllowEditSchedule();


            // The day-of-schedule page is only reachable while editing is allowed and the pattern
            // is not yet registered.
            this.PerformDayOfScheduleSetting = this.SelectedPattern.SelectMany(pattern => pattern.IsRegistered)
                .CombineLatest(this.IsEditable, (p, ie) => !p && ie).ToAsyncReactiveCommand();

            this.PerformDayOfScheduleSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternDayOfSchedulePage");

            });

            // Each remaining setting command is enabled by IsEditable alone and only navigates to
            // its page; no navigation parameters are passed.
            this.PerformTimeSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformTimeSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternTimePage");
            });


            this.PerformOnOffSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformOnOffSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternOnOffPage");
            });

            this.PerformModeSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformModeSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternModePage");
            });

            this.PerformTemperatureSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformTemperatureSetting.Subscribe(async a =>
            {
               await this.navigationService.NavigateAsync("PatternTemperaturePage");
            });

            this.PerformInhibitSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformInhibitSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternInhibitPage");
            });

            this.PerformReturnBackSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformReturnBackSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternReturnBackPage");
            });

            this.PerformSaveSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformSaveSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternSavePage");
            });

            this.PerformVentilationSetting = this.IsEditable.ToAsyncReactiveCommand();
            this.PerformVentilationSetting.Subscribe(async a =>
            {
                await this.navigationService.NavigateAsync("PatternVentilationPage");
            });


            this.IsEdit = this.SelectedPattern.Select(p => p.IsRegistered).Switch().
                CombineLatest(this.IsEditable, (e, ie) => e && ie)
                .ToReadOnlyReactiveProperty()
                .AddTo(this.CompositeDisposable);

            this.PerformDelete = this.IsEdit.ToAsyncReactiveCommand();

            // Cancelling the confirmation leaves the pattern and the page unchanged; confirming
            // deletes under a loading indicator and then goes back.
            this.PerformDelete.Subscribe(async a =>
            {
                var result = await this.formsDialogService.DisplayAlertAsync(AppResources.Confirm,
                    AppResources.DeleteScheduleMessage, AppResources.OK, AppResources.Cancel);
                if (result)
                {
                    await this.formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, this.schedule.DeletePattern);
                    await this.navigationService.GoBackAsync();
                }
            });             
        }
    }
}
