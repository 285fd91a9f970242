using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    /// <summary>
    /// The outdoor units' mode setting (normal, cooling only, heating only), read from and saved to
    /// the controller through OutdoorOption.
    /// </summary>
    public class ModeSettingViewModel : ViewModelBase
    {
        public ModeSettingViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, OutdoorOption outdoorOption)
        {
            Items = new ReactiveCollection<CheckItemViewModel<ModeSetting>>()
            {
                new CheckItemViewModel<ModeSetting>(ModeSetting.Normal),
                new CheckItemViewModel<ModeSetting>(ModeSetting.OnlyCool),
                new CheckItemViewModel<ModeSetting>(ModeSetting.OnlyHeat),
            };

            // The setting loaded when the settings first appeared; the checked row follows it.
            SelectedItem = outdoorOption.ObserveProperty(x => x.ModeSetting)
                .Select(m => Items.FirstOrDefault(d => d.Value == m))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            if (SelectedItem.Value != null)
            {
                SelectedItem.Value.IsChecked = true;
            }

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage,
                    () => outdoorOption.Save(SelectedItem.Value.Value));

                // As on the temperature page, only phones leave the page after saving.
                if (Device.Idiom == TargetIdiom.Phone)
                    await navigationService.GoBackAsync();
            });
        }

        public ReactiveCollection<CheckItemViewModel<ModeSetting>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<ModeSetting>> SelectedItem { get; }

        public AsyncReactiveCommand PerformSave { get; }
    }
}
