/*
 * Lets the user pick a return-back temperature for either the cool or the heat side.
 * OnNavigatingTo finds which side's key was passed, remembers it and builds the picker items from
 * the settings; PerformSave returns the chosen value under that same key for the setting page to
 * read.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Services;

namespace Scalable.ViewModels {
	public class PatternReturnBackTemperatureViewModel : ViewModelBase, INavigatingAware {
		const string Cool = nameof(PatternReturnBackSettingViewModel.CoolTemperature);
		const string Heat = nameof(PatternReturnBackSettingViewModel.HeatTemperature);

		readonly UserSetting setting;

		/// <summary>
		/// Set only in OnNavigatingTo; PerformSave uses it as the return key.
		/// </summary>
		string parameterKey;

		public PatternReturnBackTemperatureViewModel(INavigationService navigationService, UserTouch touch, UserSetting setting) {
			this.setting = setting;
			SelectableTemperatures = new ReactiveProperty<System.Collections.Generic.IEnumerable<PickerItemViewModel<int>>>();
			Temperature = new ReactiveProperty<int>();

			PerformSave = new AsyncReactiveCommand();
			PerformSave.Subscribe(async _ => {
				var p = new NavigationParameters();
				p.Add(parameterKey, Temperature.Value);
				await navigationService.GoBackAsync(p);
			});
		}

		public ReactiveProperty<System.Collections.Generic.IEnumerable<PickerItemViewModel<int>>> SelectableTemperatures { get; }

		public ReactiveProperty<int> Temperature { get; }

		public AsyncReactiveCommand PerformSave { get; }

		public void OnNavigatingTo(INavigationParameters parameters) {
			int temp;
			// Cool is checked first, so if both keys were passed the cool side wins.
			if (parameters.TryGetValue(Cool, out temp)) {
				parameterKey = Cool;
			} else if (parameters.TryGetValue(Heat, out temp)) {
				parameterKey = Heat;
			} else {
				throw new InvalidOperationException("リターンバック温度設定が必要です。");
			}

			// Select is deferred, so the display setting is read each time the list is enumerated.
			var tmps = setting.SelectableTemperatures(temp)
							.Select(dt => {
								var t = setting.TemperatureDisplay.IsCelcius()
											? Utilities.TemperatureUtility.ToCelsius(dt)
											: Utilities.TemperatureUtility.ToFahrenheit(dt);
								// Each item keeps the raw value dt; only its label is converted to
								// Celsius or Fahrenheit as the display setting says.
								var item = new PickerItemViewModel<int>(dt
									, Utilities.TemperatureUtility.ToFormattedString(t, setting.TemperatureDisplay));
								return item;
							});
			SelectableTemperatures.Value = tmps;
			Temperature.Value = temp;
		}
	}
}
