/*
 * Edits the cool and heat return-back controls, each an on/off switch with a temperature and a
 * time. A ReturnBackSetting arrives under the "ReturnBack" key and fills every property.
 * Temperature and time are edited on sub-pages, which receive the current value under the
 * property's own name and send the new value back under that same key for OnNavigatingTo to apply.
 * Save builds a new ReturnBackSetting from the enabled sides and returns it under "ReturnBack".
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Services;

namespace Scalable.ViewModels {
	public class PatternReturnBackSettingViewModel : ViewModelBase, INavigatingAware {
		public PatternReturnBackSettingViewModel(INavigationService navigationService
			, UserTouch touch, UserSetting setting) {
			CoolReturnBack = new ReactiveProperty<bool>();
			CoolTemperature = new ReactiveProperty<int>();
			CoolTime = new ReactiveProperty<int>();

			HeatReturnBack = new ReactiveProperty<bool>();
			HeatTemperature = new ReactiveProperty<int>();
			HeatTime = new ReactiveProperty<int>();

			TemperatureDisplay = setting.ObserveProperty(x => x.TemperatureDisplay, true)
				.ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);

			// Save is enabled only while at least one side is on; with both switches off it stays
			// disabled.
			var canSave = CoolReturnBack.CombineLatest(HeatReturnBack
				, (c, h) => c || h);
			PerformSave = canSave.ToAsyncReactiveCommand();
			PerformSave.Subscribe(async _ => {
				// A side that is off becomes None, so its temperature and time are dropped from
				// the result.
				var cool = CoolReturnBack.Value
					? Option.Some(new ReturnBackControl(CoolTemperature.Value, CoolTime.Value))
					: (Option<ReturnBackControl>)Option.None;
				var heat = HeatReturnBack.Value
					? Option.Some(new ReturnBackControl(HeatTemperature.Value, HeatTime.Value))
					: (Option<ReturnBackControl>)Option.None;
				var returnBack = new ReturnBackSetting(cool, heat);

				var result = new NavigationParameters {
					{"ReturnBack", returnBack }
				};

				await navigationService.GoBackAsync(result);
			});

			PerformTemperatureSetting = new AsyncReactiveCommand<string>();
			PerformTemperatureSetting.Subscribe(async name => {
				var p = new NavigationParameters();

				// The command parameter must be the exact property name, since it also becomes the
				// key that the temperature page reads and sends back.
				switch (name) {
					case nameof(CoolTemperature):
						p.Add(nameof(CoolTemperature), CoolTemperature.Value);
						break;
					case nameof(HeatTemperature):
						p.Add(nameof(HeatTemperature), HeatTemperature.Value);
						break;
					default:
						throw new ArgumentException($"対応しないパラメーター {name} が指定されました。");
				}

				await navigationService.NavigateAsync("PatternReturnBackTemperaturePage", p);
			});

			PerformTimeSetting = new AsyncReactiveCommand<string>();
			// Works like PerformTemperatureSetting, but sends CoolTime or HeatTime to the time
			// page.
			PerformTimeSetting.Subscribe(async name => {
				var p = new NavigationParameters();

				switch (name) {
					case nameof(CoolTime):
						p.Add(nameof(CoolTime), CoolTime.Value);
						break;
					case nameof(HeatTime):
						p.Add(nameof(HeatTime), HeatTime.Value);
						break;
					default:
						throw new ArgumentException($"対応しないパラメーター {name} が指定されました。");
				}

				await navigationService.NavigateAsync("PatternReturnBackTimePage", p);
			});
		}

		public ReactiveProperty<bool> CoolReturnBack { get; }

		public ReactiveProperty<int> CoolTemperature { get; }

		public ReactiveProperty<int> CoolTime { get; }

		public ReactiveProperty<bool> HeatReturnBack { get; }

		public ReactiveProperty<int> HeatTemperature { get; }

		public ReactiveProperty<int> HeatTime { get; }

		public ReadOnlyReactiveProperty<TemperatureDisplay> TemperatureDisplay { get; }

		public AsyncReactiveCommand PerformSave { get; }

		public AsyncReactiveCommand<string> PerformTemperatureSetting { get; }

		public AsyncReactiveCommand<string> PerformTimeSetting { get; }

		public void OnNavigatingTo(INavigationParameters parameters) {
			// The else-if chain applies only the first key found: either a full setting from the
			// previous page, or one value returned by a sub-page.
			if (parameters.TryGetValue<ReturnBackSetting>("ReturnBack", out var returnBackSetting)) {
				CoolReturnBack.Value = returnBackSetting.Cool.IsSome;
				// A side that is None takes the fallbacks, e.g. Cool None gives CoolReturnBack
				// false, CoolTemperature 126 and CoolTime 30.
				CoolTemperature.Value = returnBackSetting.Cool.Map(c => c.Temperature).GetOr(126);
				CoolTime.Value = returnBackSetting.Cool.Map(c => c.Time).GetOr(30);

				HeatReturnBack.Value = returnBackSetting.Heat.IsSome;
				HeatTemperature.Value = returnBackSetting.Heat.Map(c => c.Temperature).GetOr(106);
				HeatTime.Value = returnBackSetting.Heat.Map(c => c.Time).GetOr(30);
			} else if (parameters.TryGetValue<int>(nameof(CoolTemperature), out var temperature)) {
				CoolTemperature.Value = temperature;
			} else if(parameters.TryGetValue<int>(nameof(CoolTime), out var time)) {
				CoolTime.Value = time;
			} else if(parameters.TryGetValue<int>(nameof(HeatTemperature), out temperature)) {
				HeatTemperature.Value = temperature;
			}else if(parameters.TryGetValue<int>(nameof(HeatTime), out time)) {
				HeatTime.Value = time;
			}
		}
	}
}
