using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Scalable.ViewModels {
	/// <summary>
	/// Chooses the setback mode (keep, release or setting) for the selected pattern; setting needs
	/// its values from the setting page.
	/// </summary>
	public class PatternReturnBackViewModel : ViewModelBase, INavigatingAware {
		private Option<ReturnBackSetting> returnBackSetting;

		public PatternReturnBackViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch) {
			// The setting item is kept in a variable because its check state enables
			// PerformSetting.
			var settingItem = new CheckItemViewModel<PatternReturnBack>(PatternReturnBack.Setting, "", true);
			Items = new ReactiveCollection<CheckItemViewModel<PatternReturnBack>> {
				new CheckItemViewModel<PatternReturnBack>(PatternReturnBack.Keep, "")
				, new CheckItemViewModel<PatternReturnBack>(PatternReturnBack.Release, "")
				, settingItem
			};

			SelectedItem = touch.ObserveProperty(x => x.SelectedPattern, true)
				.Choose(s => s)
				.Select(s => Items.First(d => d.Value == s.ReturnBack))
				.ToReactiveProperty(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(CompositeDisposable);
			SelectedItem.Value.IsChecked = true;

			// Existing values are reused only when the pattern is already in setting mode;
			// otherwise the setting page starts from ReturnBackSetting.Release.
			returnBackSetting = touch.SelectedPattern
				.Filter(s => s.ReturnBack == PatternReturnBack.Setting)
				.Bind(s => s.ReturnBackSetting);

			PerformSetting = settingItem.ObserveProperty(x => x.IsChecked).ToAsyncReactiveCommand();
			PerformSetting.Subscribe(async a => {
				var p = new NavigationParameters();
				p.Add("ReturnBack", returnBackSetting.GetOr(ReturnBackSetting.Release));

				await navigationService.NavigateAsync("PatternReturnBackSettingPage", p);
			});

			PerformSave = new AsyncReactiveCommand();
			PerformSave.Subscribe(async a => {
				await touch.SelectedPattern.Match(p => {
					switch (SelectedItem.Value.Value) {
						case PatternReturnBack.Keep:
							p.ReturnBackSetting = (Option<ReturnBackSetting>)Option.None;
							break;
						case PatternReturnBack.Release:
							// ReturnBackSetting.Release has neither control, so the pattern's ReturnBack
							// reads back as Release.
							p.ReturnBackSetting = Option.Some(Models.ReturnBackSetting.Release);
							break;
						default:
							// Setting without any values shows an alert and stays on the page,
							// reporting the navigation as failed.
							if (returnBackSetting.IsNone) {
								formsDialogService.DisplayAlertAsync("", AppResources.NotSelectedReturnbackModeMessage, AppResources.OK);
								return Task.FromResult<INavigationResult>(new NavigationResult { Success = false });
							} else {
								p.ReturnBackSetting = returnBackSetting;
							}
							break;
					}
					return navigationService.GoBackAsync();
				},
				() => Task.FromResult<INavigationResult>(new NavigationResult { Success = false }));// 選択パターン無し時には関与しない
			});
		}

		public ReactiveCollection<CheckItemViewModel<PatternReturnBack>> Items { get; }

		public ReactiveProperty<CheckItemViewModel<PatternReturnBack>> SelectedItem { get; }

		public AsyncReactiveCommand PerformSetting { get; }

		public AsyncReactiveCommand PerformSave { get; }

		public void OnNavigatingTo(INavigationParameters parameters) {
			// Receives the values saved on the setting page; they are kept here and reach the
			// pattern only when PerformSave runs.
			if(parameters.TryGetValue<ReturnBackSetting>("ReturnBack", out var returnBack)) {
				this.returnBackSetting = Option.Some(returnBack);
			}
		}
	}
}
