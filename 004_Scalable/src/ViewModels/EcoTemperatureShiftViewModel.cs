/*
 * Offers an on/off choice for the eco temperature shift of the indoor unit selected in UserTouch,
 * and writes the choice back on save. The two items hold true and false. SelectedItem follows the
 * unit's current setting, and PerformSave copies the chosen value into that unit's Config before
 * going back.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class EcoTemperatureShiftViewModel : ViewModelBase
    {
        public EcoTemperatureShiftViewModel(INavigationService navigationService, UserTouch touch)
        {
            Items = new ReactiveCollection<CheckItemViewModel<bool>>()
            {
                new CheckItemViewModel<bool>(true),
                new CheckItemViewModel<bool>(false),
            };

            // 値の変更を監視し更新。定期的に関数を叩かないので選択したとき変更になる
            // またインドア機器に値を設定
            SelectedItem = touch.ObserveProperty(x => x.SelectedIndoor)
                .Choose(s => s)
                .Select(s => Items.First(d => d.Value == s.Config.EcoTemperatureShift))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            // Sets the checked flag once, on the item matching the value present at construction.
            SelectedItem.Value.IsChecked = true;

            void Set(IIndoorUnit indoor)
            {
                indoor.Config.EcoTemperatureShift = SelectedItem.Value.Value;
            }
            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                var indoor = touch.SelectedIndoor;
                // Match is given Set for a selected unit and an empty action otherwise; navigation
                // back happens either way.
                indoor.Match(Set, () =>
                {
                });
                await navigationService.GoBackAsync();
            });
        }

        public ReactiveCollection<CheckItemViewModel<bool>> Items { get; }
        public ReactiveProperty<CheckItemViewModel<bool>> SelectedItem { get; }

        public AsyncReactiveCommand PerformSave { get; }
    }
}
