/*
 * Edits the ventilation mode and run setting of the selected pattern. Mode and OnOff start from
 * the pattern's values. The two setting commands open the sub-pages with the current value, those
 * pages return a new value under the same key, and OnNavigatingTo copies it into Mode or OnOff.
 * Edits stay in these properties until PerformSave writes both into the pattern and navigates
 * back.
 */
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;

namespace Scalable.ViewModels
{
    public class PatternVentilationViewModel : ViewModelBase, INavigatingAware
    {
        public PatternVentilationViewModel(INavigationService navigationService, UserTouch touch) : base()
        {
            Mode = touch.ObserveProperty(x => x.SelectedPattern).Choose(s => s)
                .Select(s => s.VentilationMode)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            OnOff = touch.ObserveProperty(x => x.SelectedPattern).Choose(s => s)
                .Select(s => s.VentilationOnOff)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ => {
                // Both fields are written together, so a change made on only one sub-page still
                // saves the other property's current value.
                touch.SelectedPattern.Match(p => {
                    p.VentilationMode  = this.Mode.Value;
                    p.VentilationOnOff = this.OnOff.Value;
                }, () => { });
                await navigationService.GoBackAsync();
            });
            PerformModeSetting = new AsyncReactiveCommand();
            PerformModeSetting.Subscribe(async _ => {
                // PatternVentilationModeViewModel.OnNavigatingTo throws if this "Mode" key is
                // missing.
                var param = new NavigationParameters{
                    { "Mode", Mode.Value }
                };
                await navigationService.NavigateAsync("PatternVentilationModePage", param);
            });
            PerformOnOffSetting = new AsyncReactiveCommand();
            PerformOnOffSetting.Subscribe(async _ => {
                var param = new NavigationParameters{
                    { "OnOff", OnOff.Value }
                };
                await navigationService.NavigateAsync("PatternVentilationOnOffPage", param);
            });
        }

        public ReactiveProperty<PatternVentilationMode> Mode { get; }

        public ReactiveProperty<PatternVentilationRunStop> OnOff { get; }

        /// <summary>保存処理</summary>
        public AsyncReactiveCommand PerformSave { get; }

        /// <summary>換気モード設定</summary>
        public AsyncReactiveCommand PerformModeSetting { get; }

        /// <summary>換気運転設定</summary>
        public AsyncReactiveCommand PerformOnOffSetting { get; }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // Both keys are optional here, unlike on the sub-pages. A missing key leaves the
            // current value alone, so returning from one sub-page updates only its own property.
            if (parameters.TryGetValue<PatternVentilationMode>("Mode", out PatternVentilationMode mode)) {
                Mode.Value = mode;
            }
            if (parameters.TryGetValue<PatternVentilationRunStop>("OnOff", out PatternVentilationRunStop onOff)) {
                OnOff.Value = onOff;
            }
        }
    }
}
