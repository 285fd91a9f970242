/*
 * Lets the user choose whether ventilation runs and returns that choice to the opening page. The
 * incoming "OnOff" value is required and selects the matching item in OnNavigatingTo. PerformSave
 * sends the selected value back under the same key through GoBackAsync.
 */
using System;
using System.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;

namespace Scalable.ViewModels
{
    public class VentilationOnOffViewModel : ViewModelBase, INavigatingAware
    {
        public VentilationOnOffViewModel(
            INavigationService navigationService,
            UserTouch touch)
        {
            // Two unchecked items cover every bool value, so the First call in OnNavigatingTo
            // always finds a match.
            Items = new ReactiveCollection<CheckItemViewModel<bool>>()
            {
                new CheckItemViewModel<bool>(true, string.Empty,false),
                new CheckItemViewModel<bool>(false, string.Empty,false),
            };
            SelectedItem = new ReactiveProperty<CheckItemViewModel<bool>>();
            PerformSave = new AsyncReactiveCommand();
            // The "OnOff" key must match the one read in VentilationViewModel.OnNavigatingTo, or
            // the returned choice is ignored there.
            PerformSave.Subscribe(async _ =>
            {
                var parameter = new NavigationParameters()
                {
                    { "OnOff",SelectedItem.Value.Value },
                };
                await navigationService.GoBackAsync(parameter);
            });
        }

        public ReactiveCollection<CheckItemViewModel<bool>> Items { get; }
        public ReactiveProperty<CheckItemViewModel<bool>> SelectedItem { get; }
        public AsyncReactiveCommand PerformSave { get; }
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // A missing key throws, because without a value there is no item to preselect.
            if (!parameters.TryGetValue<bool>("OnOff", out var onOff))
            {
                throw new InvalidOperationException("換気運転設定が必要です。");
            }
            var item = Items.First(x => x.Value == onOff);
            item.IsChecked = true;
            SelectedItem.Value = item;
        }
    }
}
