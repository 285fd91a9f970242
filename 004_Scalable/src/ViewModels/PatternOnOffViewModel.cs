/*
 * Lets the user choose Off, On or Keep for the selected pattern; the pattern's OnOff value picks
 * the checked item, and saving writes the choice back and returns.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels {
	public class PatternOnOffViewModel : ViewModelBase {
		public PatternOnOffViewModel(INavigationService navigationService, UserTouch touch) {
			Items = new ReactiveCollection<CheckItemViewModel<PatternRunStop>> {
				new CheckItemViewModel<PatternRunStop>(PatternRunStop.Off, ""),
				new CheckItemViewModel<PatternRunStop>(PatternRunStop.On, ""),
				new CheckItemViewModel<PatternRunStop>(PatternRunStop.Keep,"")
			};

			// Maps each selected pattern to the item whose Value equals its OnOff; First throws if
			// no item matches.
			SelectedItem = touch.ObserveProperty(x => x.SelectedPattern, true)
				.Choose(s => s)
				.Select(s => Items.First(d => d.Value == s.OnOff))
				.ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(CompositeDisposable);
			// ObserveProperty with true pushes the current value at once, so Value is already set
			// when the item is checked here.
			SelectedItem.Value.IsChecked = true;

			PerformSave = new AsyncReactiveCommand();
			PerformSave.Subscribe(async _ => {
				touch.SelectedPattern.Match(p => p.OnOff = SelectedItem.Value.Value,
					() => { }); // 選択パターー無しには関心が無い。

				await navigationService.GoBackAsync();
			});
		}

		public ReactiveCollection<CheckItemViewModel<PatternRunStop>> Items { get; }

		public ReactiveProperty<CheckItemViewModel<PatternRunStop>> SelectedItem { get; }

		public AsyncReactiveCommand PerformSave { get; }
	}
}
