/*
 * Lets the user set the SoftCool flag on the currently selected indoor unit by choosing between
 * two check items, one for true and one for false. SelectedItem follows the touch model's selected
 * indoor and points at the item whose value matches that indoor's SoftCool config. Save copies the
 * chosen item's value into the indoor's config when an indoor is selected, then navigates back
 * whether or not one was.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class SoftCoolViewModel : ViewModelBase
    {
        public SoftCoolViewModel(INavigationService navigationService, UserTouch touch)
        {
            // Holds exactly one item for each bool value, so the First lookup below always finds a
            // match.
            var list = new ReactiveCollection<CheckItemViewModel<bool>>();
            list.Add(new CheckItemViewModel<bool>(true, string.Empty, false));
            list.Add(new CheckItemViewModel<bool>(false, string.Empty, false));

            Items = list;

            // Choose drops empty selections, so only a present indoor is mapped to its matching
            // item, e.g. an indoor with SoftCool false selects the second item.
            SelectedItem = touch.ObserveProperty(x => x.SelectedIndoor)
                .Choose(s => s)
                .Select(s => Items.First(d => d.Value == s.Config.SoftCool))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            // Marks the initially matched item as checked; this runs once at construction.
            SelectedItem.Value.IsChecked = true;

            var complete = new Action<IIndoorUnit>(indoor =>
            {
                // Reads SelectedItem when save runs, so the most recent selection is written.
                indoor.Config.SoftCool = SelectedItem.Value.Value;
            });

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                var indoor = touch.SelectedIndoor;
                // Match runs complete only when an indoor is selected; with none selected nothing
                // is written, but the page still navigates back.
                indoor.Match(complete, () => { });

                await navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// 項目一覧
        /// </summary>
        public ReactiveCollection<CheckItemViewModel<bool>> Items { get; }

        /// <summary>
        /// 選択項目
        /// </summary>
        public ReactiveProperty<CheckItemViewModel<bool>> SelectedItem { get; }

        /// <summary>
        /// 保存コマンド
        /// </summary>
        public AsyncReactiveCommand PerformSave { get; }
    }
}
