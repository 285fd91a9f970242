/*
 * Shows Keep, On and Off as check items for the ventilation run setting and returns the chosen
 * one. OnNavigatingTo marks the item matching the required "OnOff" parameter and stores it in
 * SelectedItem. PerformSave sends that item's value back under the same "OnOff" key, which
 * PatternVentilationViewModel.OnNavigatingTo reads.
 */
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;

namespace Scalable.ViewModels
{
    public class PatternVentilationOnOffViewModel : ViewModelBase, INavigatingAware
    {
        public PatternVentilationOnOffViewModel( INavigationService navigationService)
        {
            Items = new ReactiveCollection<CheckItemViewModel<PatternVentilationRunStop>>()
            {
                new CheckItemViewModel<PatternVentilationRunStop>(PatternVentilationRunStop.Keep, ""),
                new CheckItemViewModel<PatternVentilationRunStop>(PatternVentilationRunStop.On, ""),
                new CheckItemViewModel<PatternVentilationRunStop>(PatternVentilationRunStop.Off, ""),
            };
            SelectedItem = new ReactiveProperty<CheckItemViewModel<PatternVentilationRunStop>>();

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ => {
                // SelectedItem must already hold an item here, normally set by OnNavigatingTo,
                // since its Value is read without a check.
                var param = new NavigationParameters{
                    { "OnOff", SelectedItem.Value.Value }
                };
                await navigationService.GoBackAsync(param);
            });
        }

        public ReactiveCollection<CheckItemViewModel<PatternVentilationRunStop>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<PatternVentilationRunStop>> SelectedItem { get; }

        /// <summary>保存処理</summary>
        public AsyncReactiveCommand PerformSave { get; }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // The "OnOff" parameter is required; First throws when the value matches none of Keep,
            // On or Off.
            if (!parameters.TryGetValue<PatternVentilationRunStop>("OnOff", out PatternVentilationRunStop onOff)) {
                throw new System.InvalidOperationException("換気運転設定が必要です。");
            }
            var item = Items.First(x => x.Value == onOff);
            // Only the matched item is checked; the others keep their initial IsChecked state.
            // SelectedItem is set to the same item so that saving returns it.
            item.IsChecked = true;
            SelectedItem.Value = item;
        }
    }
}
