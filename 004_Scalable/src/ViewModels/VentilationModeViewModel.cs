/*
 * Lets the user pick one of three ventilation modes and hands the choice back to the page that
 * opened it. The opening page must pass the current mode under the "Mode" key. OnNavigatingTo
 * checks the matching item and makes it the selection. PerformSave then sends that item's value
 * back under the same key through GoBackAsync, where VentilationViewModel.OnNavigatingTo picks it
 * up.
 */
using System;
using System.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;

namespace Scalable.ViewModels
{
    public class VentilationModeViewModel : ViewModelBase, INavigatingAware
    {
        public VentilationModeViewModel(
            INavigationService navigationService,
            UserTouch touch)
        {
            // Each item wraps one enum value with an empty label and starts unchecked, so
            // OnNavigatingTo's First finds a match only for these three values.
            Items = new ReactiveCollection<CheckItemViewModel<VentilationMode>>()
            {
                new CheckItemViewModel<VentilationMode>(VentilationMode.Bypass,string.Empty,false),
                new CheckItemViewModel<VentilationMode>(VentilationMode.HeatExchange, string.Empty,false),
                new CheckItemViewModel<VentilationMode>(VentilationMode.Auto,string.Empty,false),
            };
            // Starts empty and is filled only by OnNavigatingTo, so PerformSave relies on that
            // having run first.
            SelectedItem = new ReactiveProperty<CheckItemViewModel<VentilationMode>>();

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                var parameter = new NavigationParameters()
                {
                    { "Mode",SelectedItem.Value.Value },
                };
                await navigationService.GoBackAsync(parameter);
            });
        }

        public ReactiveCollection<CheckItemViewModel<VentilationMode>> Items { get; }
        public ReactiveProperty<CheckItemViewModel<VentilationMode>> SelectedItem { get; }
        public AsyncReactiveCommand PerformSave { get; }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // The key is required: a missing value throws instead of leaving nothing selected.
            if (!parameters.TryGetValue<VentilationMode>("Mode", out var mode))
            {
                throw new InvalidOperationException("換気モード設定が必要です。");
            }
            // First throws if no item matches; for HeatExchange the second item is checked and
            // selected.
            var item = Items.First(x => x.Value == mode);
            item.IsChecked = true;
            SelectedItem.Value = item;
        }
    }
}
