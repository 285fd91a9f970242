/*
 * Builds the state of an indoor unit's other-settings screen from the shared UserTouch selection
 * and the signed-in UserAccount. The constructor wraps the selected unit and reads Has flags from
 * its run mode and AddFunc bits. It combines some of these flags with IsEditable into CanEdit
 * flags, and each flag then serves as the can-execute source of an AsyncReactiveCommand. Most
 * commands navigate to a named sub-page; save sends the unit's configuration and goes back, and
 * back calls Discard(false) on the unit.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Services;
using Scalable.Models;
using Xamarin.Essentials;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Scalable.Extensions;

namespace Scalable.ViewModels
{
    public class OtherSettingViewModel : ViewModelBase
    {
        public ReactiveProperty<IndoorConfigViewModel> SelectedIndoor { get; }
        public ReadOnlyReactiveProperty<bool> HasMode { get; private set; }

        public ReadOnlyReactiveProperty<bool> HasSaveMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> CanEditSaveMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> HasVentilationMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> CanEditVentilationMode { get; private set; }
        public ReadOnlyReactiveProperty<bool> HasSoftCool { get; private set; }
        public ReadOnlyReactiveProperty<bool> CanEditSoftCool { get; private set; }

        /// <summary>
        /// 編集フラグ
        /// </summary>
        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();
 

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public AsyncReactiveCommand PerformAfterBack { get; }

        /// <summary>
        /// 保存操作実施
        /// </summary>
        public AsyncReactiveCommand PerformSave { get; }
        /// <summary>
        /// エコ気温シフトボタン
        /// </summary>
        public AsyncReactiveCommand PerformEcoTemperatureShift { get; }
        /// <summary>
        /// 保存動作設定
        /// </summary>
        public AsyncReactiveCommand PerformSaveSetting { get; }
        /// <summary>
        /// 強制サーモOFFリセット
        /// </summary>
        public AsyncReactiveCommand PerformForcedThermoOffReset { get; }
        /// <summary>
        /// 換気併用モード
        /// </summary>
        public AsyncReactiveCommand PerformVentilationMode { get; }
        /// <summary>
        /// 温度設定範囲/クーリングリミット
        /// </summary>
        public AsyncReactiveCommand PerformTemperatureRange { get; }
        /// <summary>
        /// 冷房やわらか動作
        /// </summary>
        public AsyncReactiveCommand PerformSoftCool { get; }


        public OtherSettingViewModel(INavigationService navigationService, UserTouch touch,UserAccount account): base()
        {
            // Each selection that passes Choose is wrapped in a new IndoorConfigViewModel, and
            // each wrapper is added to CompositeDisposable, so wrappers for earlier selections are
            // only disposed with this view model.
            SelectedIndoor = touch.ObserveProperty(x => x.SelectedIndoor)
                                      .Choose(s => s)
                                      .Select(s => new IndoorConfigViewModel(s).AddTo(CompositeDisposable))
                                      .ToReactiveProperty<IndoorConfigViewModel>()
                                      .AddTo(CompositeDisposable);

            PerformAfterBack = new AsyncReactiveCommand();
            // The completed Task.FromResult(0) only gives the async lambda something to await, so
            // the command finishes as soon as Discard returns.
            PerformAfterBack.Subscribe(async _ =>
            {
                // とりあえず破棄はOfflineでしかできないから、Patternと同じ
                touch.SelectedIndoor.Match(indoor => indoor.Discard(false), () =>{ });
                await Task.FromResult(0);
            });


            // Passing true makes ObserveProperty push the current selection at once, so Value is
            // already set when IsEditable is computed below, provided a unit is selected;
            // otherwise it is false.
            HasMode = touch.ObserveProperty(x => x.SelectedIndoor, true)
                           .Choose(x => x)
                           .Select(x => x.Status.Mode != RunMode.NoUse)
                           .ToReadOnlyReactiveProperty()
                           .AddTo(CompositeDisposable);

            // Computed once here, so later changes to HasMode do not reach IsEditable or anything
            // built on it. Example: a unit in NoUse mode gives false even for an account allowed
            // to edit settings.
            IsEditable.Value = HasMode.Value && account.AllowEditSetting() /* Settingを編集する権限があり、モードがUnknownでなければ編集可能 */ ;

            // Can-execute comes from a ReactiveProperty holding the account's permission at
            // construction, so the save button's state is fixed for the life of the page.
            PerformSave = new ReactiveProperty<bool>() { Value = account.AllowEditSetting() }.ToAsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                // The configuration is sent before the page goes back, and the result of Match is
                // not awaited.
                touch.SelectedIndoor.Match(indoor => indoor.SendConfig(), () => { });
                await navigationService.GoBackAsync();
            });

            PerformEcoTemperatureShift = IsEditable.ToAsyncReactiveCommand();
            PerformEcoTemperatureShift.Subscribe(async _ => await navigationService.NavigateAsync("EcoTemperatureShiftPage"));

            HasSaveMode = touch.ObserveProperty(x => x.SelectedIndoor,true)
                               .Choose(x => x)
                               .Select(x => x.Config.AddFunc.HasFlag(AddFunc.Save))
                               .ToReadOnlyReactiveProperty()
                               .AddTo(CompositeDisposable);

            // ReactiveProperty and ReadOnlyReactiveProperty replay their current value to new
            // subscribers, so CombineLatest emits at once. Example: Save bit set but IsEditable
            // false gives false.
            CanEditSaveMode = HasSaveMode.CombineLatest(IsEditable, (s, e) => s && e)
                                         .ToReadOnlyReactiveProperty()
                                         .AddTo(CompositeDisposable);

            PerformSaveSetting = CanEditSaveMode.ToAsyncReactiveCommand();
            PerformSaveSetting.Subscribe(async _ => await navigationService.NavigateAsync("SavePage"));

            PerformForcedThermoOffReset = IsEditable.ToAsyncReactiveCommand();
            // The completed Task.FromResult(0) is the branch with no selection, so both branches
            // of Match yield a Task that can be awaited.
            PerformForcedThermoOffReset.Subscribe(async _ => await touch.SelectedIndoor.Match(indoor => indoor.SendForcedThermoOffReset(), () => Task.FromResult(0)));

            HasVentilationMode = touch.ObserveProperty(x => x.SelectedIndoor, true)
                                      .Choose(x => x)
                                      .Select(x => x.Config.AddFunc.HasFlag(AddFunc.Vent))
                                      .ToReadOnlyReactiveProperty()
                                      .AddTo(CompositeDisposable);

            // This flag follows HasVentilationMode alone, without IsEditable, so the ventilation
            // command is enabled whenever the Vent bit is set.
            CanEditVentilationMode = HasVentilationMode.ToReadOnlyReactiveProperty()
                                                       .AddTo(CompositeDisposable);

            PerformVentilationMode = CanEditVentilationMode.ToAsyncReactiveCommand()
                                                           .AddTo(CompositeDisposable);
            PerformVentilationMode.Subscribe(async _ => await navigationService.NavigateAsync("VentilationPage"));

            // Enabled by HasMode rather than IsEditable, so the range page opens for any unit not
            // in NoUse, even without edit permission.
            PerformTemperatureRange = HasMode.ToAsyncReactiveCommand();
            PerformTemperatureRange.Subscribe(async _ => await navigationService.NavigateAsync("TemperatureRangePage"));

            HasSoftCool = touch.ObserveProperty(x => x.SelectedIndoor, true)
                               .Choose(x => x)
                               .Select(x => x.Config.AddFunc.HasFlag(AddFunc.Soft))
                               .ToReadOnlyReactiveProperty()
                               .AddTo(CompositeDisposable);

            CanEditSoftCool = HasSoftCool.CombineLatest(IsEditable, (s, e) => s && e)
                                         .ToReadOnlyReactiveProperty()
                                         .AddTo(CompositeDisposable);

            PerformSoftCool = CanEditSoftCool.ToAsyncReactiveCommand();
            PerformSoftCool.Subscribe(async _ => await navigationService.NavigateAsync("SoftCoolPage"));
        }
        
    }
}
