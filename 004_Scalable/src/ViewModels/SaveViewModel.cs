/*
 * Lets the user pick one of four Save values for the indoor selected in UserTouch and writes the
 * choice back to that indoor's Config when saved.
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
    public class SaveViewModel : ViewModelBase
    {
        public SaveViewModel(INavigationService navigationService, UserTouch touch)
        {
            Items = new ReactiveCollection<CheckItemViewModel<Save>>
            {
                new CheckItemViewModel<Save>(Save.None, "", false),
                new CheckItemViewModel<Save>(Save.X, "", false),
                new CheckItemViewModel<Save>(Save.Fifty, "", false),
                new CheckItemViewModel<Save>(Save.Off, "", false)
            };
            // Maps the selected indoor's current Config.Save to the list entry with the same
            // Value. ObserveProperty pushes the current value at once, so the next lines can read
            // SelectedItem.Value and mark that entry as checked.
            SelectedItem = touch.ObserveProperty(x => x.SelectedIndoor)
                .Choose(x => x)
                .Select(s => Items.First(d => d.Value == s.Config.Save))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);
            SelectedItem.Value.IsChecked = true;
            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async (_) =>
            {
                // Match assigns only when an indoor is selected and does nothing otherwise. The
                // page goes back in both cases, using whichever item SelectedItem holds at that
                // moment.
                touch.SelectedIndoor.Match(indoor =>
                {
                    indoor.Config.Save = SelectedItem.Value.Value;
                },
                () =>
                {
                });
                await navigationService.GoBackAsync();
            });
        }

        public ReactiveCollection<CheckItemViewModel<Save>> Items { get; }
        public ReactiveProperty<CheckItemViewModel<Save>> SelectedItem { get; }
        public AsyncReactiveCommand PerformSave { get; }
    }
}
