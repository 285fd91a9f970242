/*
 * Lets the user pick a set temperature for the selected pattern and writes the choice back on
 * save. SetTemperature follows the selected pattern's SetTemperature value. The picker list joins
 * a keep entry holding Option.None with one entry per selectable temperature. PerformSave copies
 * SetTemperature into the pattern and then navigates back.
 */
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Utilities;

namespace Scalable.ViewModels
{
    public class PatternTemperatureViewModel : ViewModelBase
    {
        public PatternTemperatureViewModel(INavigationService navigationService, UserTouch touch, UserSetting setting) : base()
        {
            SetTemperature = touch.ObserveProperty(x => x.SelectedPattern).Choose(s => s)
                .Select(s => s.SetTemperature)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            var keepItem = new PickerItemViewModel<Option<int>>(Option.None, AppResources.PatternKeep);

            // The candidate list is requested with SetTemperature's value as it stands at
            // construction. Each item keeps the raw value as its Option, and only its label is
            // converted to Celsius or Fahrenheit according to the display setting.
            var itemsSource = setting.SelectableTemperatures(SetTemperature.Value).Select(dt =>
            {
                var temperature = setting.TemperatureDisplay.IsCelcius() ? dt.ToCelsius() : dt.ToFahrenheit();
                return new PickerItemViewModel<Option<int>>(Option.Some(dt), temperature.ToFormattedString(setting.TemperatureDisplay));
            });
            SelectableTemperatures = keepItem.Cons(itemsSource);

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ => {
                touch.SelectedPattern.Match(p => {
                    p.SetTemperature = SetTemperature.Value;
                }, () => { });
                await navigationService.GoBackAsync();
            });
        }

        public System.Collections.Generic.IEnumerable<PickerItemViewModel<Option<int>>> SelectableTemperatures { get; }

        public ReactiveProperty<Option<int>> SetTemperature { get; }

        /// <summary>保存処理</summary>
        public AsyncReactiveCommand PerformSave { get; }
    }
}
