/*
 * Shows the seven ventilation modes as check items and returns the chosen one to the previous
 * page. OnNavigatingTo must run first: it reads the required "Mode" parameter, checks the matching
 * item and sets SelectedItem. PerformSave then reads SelectedItem and hands its value back under
 * the same "Mode" key through GoBackAsync.
 */
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;

namespace Scalable.ViewModels
{
    public class PatternVentilationModeViewModel : ViewModelBase, INavigatingAware
    {
        public PatternVentilationModeViewModel( INavigationService navigationService)
        {
            // Every item has an empty label; each item's Value is what gets matched and returned.
            Items = new ReactiveCollection<CheckItemViewModel<PatternVentilationMode>>()
            {
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.Keep, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.Off, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.Bypass, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.HeatExchange, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.Auto, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.TwentyFour, ""),
                new CheckItemViewModel<PatternVentilationMode>(PatternVentilationMode.Night, ""),
            };
            SelectedItem = new ReactiveProperty<CheckItemViewModel<PatternVentilationMode>>();

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ => {
                // SelectedItem.Value is dereferenced without a check, so it must already hold an
                // item. PatternVentilationViewModel.OnNavigatingTo picks up this "Mode" key.
                var param = new NavigationParameters{
                    { "Mode", SelectedItem.Value.Value }
                };
                await navigationService.GoBackAsync(param);
            });
        }

        public ReactiveCollection<CheckItemViewModel<PatternVentilationMode>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<PatternVentilationMode>> SelectedItem { get; }

        /// <summary>保存処理</summary>
        public AsyncReactiveCommand PerformSave { get; }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            if (!parameters.TryGetValue<PatternVentilationMode>("Mode", out PatternVentilationMode mode)) {
                throw new System.InvalidOperationException("換気モード設定が必要です。");
            }
            // First throws InvalidOperationException when no item carries the passed mode. Only
            // the matched item's IsChecked is set here.
            var item = Items.First(x => x.Value == mode);
            item.IsChecked = true;
            SelectedItem.Value = item;
        }
    }
}
