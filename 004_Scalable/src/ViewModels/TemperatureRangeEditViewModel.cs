/*
 * Lets the user pick one temperature limit from a list and hands the choice back to the previous
 * page. OnNavigatingTo reads a property name and the current temperature from the navigation
 * parameters. It then builds the picker items from the user setting, preselects the temperature
 * and sets the title from a fixed lookup. PerformSave returns the same property name with the
 * chosen Temperature through GoBackAsync, so the calling page can tell which limit was edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Utilities;
using Scalable.ViewModels;

namespace Scalable.ViewModels
{
    public class TemperatureRangeEditViewModel : ViewModelBase,
        INavigatingAware
    {
        /// <summary>
        /// Supplies both the range of choices and the display unit for the picker labels.
        /// </summary>
        private readonly UserSetting setting;

        public TemperatureRangeEditViewModel(
            INavigationService navigationService,
            UserSetting setting)
        {
            this.setting = setting;
            SelectableTemperatures = new ReactiveProperty<IEnumerable<PickerItemViewModel<int>>>();
            Temperature = new ReactiveProperty<int>();
            PerformSave = new AsyncReactiveCommand();
            // Sends back the same keys that OnNavigatingTo reads, so the calling page gets the
            // name it passed in along with the chosen value.
            PerformSave.Subscribe(async _ =>
            {
                var parameters = new NavigationParameters();
                parameters.Add("PropertyName", propertyName);
                parameters.Add(nameof(Temperature), Temperature.Value);
                await navigationService.GoBackAsync(parameters);
            });
        }
        public ReactiveProperty<IEnumerable<PickerItemViewModel<int>>> SelectableTemperatures
        {
            get;
        }
        public ReactiveProperty<int> Temperature { get; }
        public AsyncReactiveCommand PerformSave { get; }

        private string editingModeTitle;

        public string EditingModeTitle
        {
            get => editingModeTitle;
            set => this.SetProperty(ref editingModeTitle, value);
        }
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // Both keys must be present; a missing or non-int Temperature value makes the cast
            // throw.
            var propertyName = (string)parameters["PropertyName"];
            var temperature = (int)parameters[nameof(Temperature)];

            // Each item keeps the raw value for binding, while its label shows that value
            // converted to the unit chosen in the setting. Select is deferred, so the conversion
            // runs, and reads TemperatureDisplay, each time the picker enumerates the list.
            var selectableTemperatures = setting.SelectableTemperatureRange(temperature).Select(dt =>
            {
                var temperatureValue = setting.TemperatureDisplay.IsCelcius()
                ? TemperatureUtility.ToCelsius(dt) : TemperatureUtility.ToFahrenheit(dt);
                var item = new PickerItemViewModel<int>(
                    dt, temperatureValue.ToFormattedString(setting.TemperatureDisplay));
                return item;
            });
            SelectableTemperatures.Value = selectableTemperatures;
            Temperature.Value = temperature;

            // Kept for PerformSave; until this runs, a save would send a null PropertyName.
            this.propertyName = propertyName;
            // A name outside the eight keys below throws KeyNotFoundException.
            EditingModeTitle = titleResources[propertyName];
        }
        private string propertyName;

        /// <summary>
        /// Keys are IIndoorConfig property names, which lets callers pass nameof(...) directly as
        /// PropertyName.
        /// </summary>
        static readonly Dictionary<string, string> titleResources = new Dictionary<string, string>
        {
            { nameof(IIndoorConfig.CoolMinTemperature), $"{AppResources.TemperatureRangeCool} {AppResources.Minimum}" },
            { nameof(IIndoorConfig.CoolMaxTemperature), $"{AppResources.TemperatureRangeCool} {AppResources.Maximum}" },
            { nameof(IIndoorConfig.HeatMinTemperature), $"{AppResources.TemperatureRangeHeat} {AppResources.Minimum}" },
            { nameof(IIndoorConfig.HeatMaxTemperature), $"{AppResources.TemperatureRangeHeat} {AppResources.Maximum}" },
            { nameof(IIndoorConfig.DryMinTemperature), $"{AppResources.TemperatureRangeDry} {AppResources.Minimum}" },
            { nameof(IIndoorConfig.DryMaxTemperature), $"{AppResources.TemperatureRangeDry} {AppResources.Maximum}" },
            { nameof(IIndoorConfig.AutoMinTemperature), $"{AppResources.TemperatureRangeAuto} {AppResources.Minimum}" },
            { nameof(IIndoorConfig.AutoMaxTemperature), $"{AppResources.TemperatureRangeAuto} {AppResources.Maximum}" },
        };
    }
}
