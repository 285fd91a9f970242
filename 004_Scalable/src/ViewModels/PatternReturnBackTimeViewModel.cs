/*
 * Lets the user pick a return-back time for the cool or heat side; the key passed in decides which
 * key PerformSave uses to return the chosen value to the setting page.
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
	public class PatternReturnBackTimeViewModel : ViewModelBase, INavigatingAware {
		const string Cool = nameof(PatternReturnBackSettingViewModel.CoolTime);
		const string Heat = nameof(PatternReturnBackSettingViewModel.HeatTime);

		/// <summary>
		/// Set in OnNavigatingTo and used by PerformSave as the return key, e.g. CoolTime.
		/// </summary>
		string parameterKey;

		public PatternReturnBackTimeViewModel(INavigationService navigationService, UserTouch touch, UserSetting setting) {
			// Range(1, 255) yields the values 1 through 255, each labelled with its own number.
			var times = Enumerable.Range(1, 255)
						.Select(t => new PickerItemViewModel<int>(t, t.ToString()));
			SelectableTimes = times;

			Time = new ReactiveProperty<int>();

			PerformSave = new AsyncReactiveCommand();
			PerformSave.Subscribe(async _ => {
				var p = new NavigationParameters();
				p.Add(parameterKey, Time.Value);
				await navigationService.GoBackAsync(p);
			});
		}

		public System.Collections.Generic.IEnumerable<PickerItemViewModel<int>> SelectableTimes { get; }

		public ReactiveProperty<int> Time { get; }

		public AsyncReactiveCommand PerformSave { get; }

		public void OnNavigatingTo(INavigationParameters parameters) {
			int time;
			// Cool is checked first; with neither key present, navigation throws.
			if (parameters.TryGetValue(Cool, out time)) {
				parameterKey = Cool;
			} else if (parameters.TryGetValue(Heat, out time)) {
				parameterKey = Heat;
			} else {
				throw new InvalidOperationException("リターンバック時間設定が必要です。");
			}

			Time.Value = time;
		}
	}
}
