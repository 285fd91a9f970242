/*
 * Shows and edits the ventilation mode and on/off state of the indoor unit currently selected in
 * UserTouch. The constructor copies the unit's config values into Mode and OnOff, then derives
 * whether each setting exists and whether this account may edit it. Those flags gate the commands.
 * The two setting commands open child pages carrying the current value, and those pages return the
 * new value through OnNavigatingTo, which changes only the local copy. PerformSave writes both
 * values back to the unit's config and goes back.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Services;
using Unity;

namespace Scalable.ViewModels
{
    public class VentilationViewModel : ViewModelBase, INavigatingAware
    {
        private readonly IFormsDialogService formsDialogService;

        public ReactiveProperty<bool> HasMode { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> HasRunStop { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<VentilationMode?> Mode { get; } = new ReactiveProperty<VentilationMode?>();
        public ReactiveProperty<bool?> OnOff { get; } = new ReactiveProperty<bool?>();
        public ReactiveProperty<bool> CanEditMode { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> CanEditRunStop { get; } = new ReactiveProperty<bool>();

        public VentilationViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,
            UserTouch touch,
            UserSetting setting,
            UserAccount account)
        {
            this.formsDialogService = formsDialogService;

            // Choose drops the empty case, so this property follows only a unit that is present.
            SelectedIndoor = touch.ObserveProperty(x => x.SelectedIndoor)
                .Choose(s => s)
                .Select(s => s.Config)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            // Copying into Mode and OnOff keeps edits local until PerformSave; with no selected
            // unit both stay null.
            touch.SelectedIndoor.Match(indoor =>
            {
                Mode.Value = indoor.Config.VentilationMode;
                OnOff.Value = indoor.Config.Ventilation;
            },
            () => { });
            // A null config value means the unit lacks that setting, and then it can never be
            // edited here.
            HasMode.Value = SelectedIndoor.Value.VentilationMode.HasValue;
            HasRunStop.Value = SelectedIndoor.Value.Ventilation.HasValue;
            // The account check runs once here, so these flags do not change while the page is
            // open.
            CanEditMode.Value = account.AllowEditSetting() && HasMode.Value;
            CanEditRunStop.Value = account.AllowEditSetting() && HasRunStop.Value;

            // Save is enabled when either setting is editable: mode editable with on/off not
            // editable gives true | false = true.
            PerformSave = CanEditMode.CombineLatest(
                CanEditRunStop, (m, r) => (m | r)).ToAsyncReactiveCommand();
            PerformSave.Subscribe(async a =>
            {
                // Both values are written even if only one was changed, so an untouched setting
                // keeps the value copied in at construction.
                touch.SelectedIndoor.Match(indoor =>
                {
                    indoor.Config.VentilationMode = Mode.Value;
                    indoor.Config.Ventilation = OnOff.Value;
                },
                () => { });
                await navigationService.GoBackAsync();
            });

            PerformModeSetting = CanEditMode.ToAsyncReactiveCommand();
            PerformModeSetting.Subscribe(async a =>
            {
                var parameters = new NavigationParameters()
                {
                    { "Mode", Mode.Value },
                };
                await navigationService.NavigateAsync("VentilationModePage", parameters);
            });

            PerformOnOffSetting = CanEditRunStop.ToAsyncReactiveCommand();
            PerformOnOffSetting.Subscribe(async a =>
            {
                var parameters = new NavigationParameters()
                {
                    { "OnOff", OnOff.Value },
                };
                await navigationService.NavigateAsync("VentilationOnOffPage", parameters);
            });
        }

        public ReactiveProperty<IIndoorConfig> SelectedIndoor { get; }

        public AsyncReactiveCommand PerformSave { get; }
        public AsyncReactiveCommand PerformBack { get; }
        public AsyncReactiveCommand PerformModeSetting { get; }
        public AsyncReactiveCommand PerformOnOffSetting { get; }

        /// <summary>
        /// Runs on each arrival, including the return from a child page; a key that is absent
        /// leaves that value as it was.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            //前の画面でモードを変更した時。
            if (parameters.TryGetValue<VentilationMode>("Mode", out var mode))
            {
                Mode.Value = mode;
            }
            //前の画面で換気運転を変更した時。
            if (parameters.TryGetValue<bool>("OnOff", out var onOff))
            {
                OnOff.Value = onOff;
            }
        }
    }
}
