/*
 * Lets the user choose one of seven run modes for the pattern selected in UserTouch. The item
 * matching the pattern's current Mode is checked at construction. Saving copies the checked item's
 * value into the pattern's Mode and goes back.
 */
using System;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Reactive.Bindings;
using Prism.Navigation;
using Scalable.Services;
using Reactive.Bindings.Extensions;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternModeViewModel : ViewModelBase
    {
        public PatternModeViewModel(INavigationService navigationService, UserTouch touch)
        {
            this.Items = new ReactiveCollection<CheckItemViewModel<PatternRunMode>>
            {
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Keep, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Auto, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Heat, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Cool, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Fan, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.Dry, "", false),
                new CheckItemViewModel<PatternRunMode>(PatternRunMode.NoUse, "", false),

            };
            // Maps the selected pattern's Mode to its item; First throws if that mode is not among
            // the seven listed.
            this.SelectedItem = touch
                .ObserveProperty(x => x.SelectedPattern)
                .Choose(s => s)
                .Select(s => this.Items.First(d => d.Value == s.Mode))
                .ToReactiveProperty()
                .AddTo(this.CompositeDisposable);
            // Requires a selected pattern at construction; if Choose filters out the first
            // emission, SelectedItem.Value is null.
            this.SelectedItem.Value.IsChecked = true;

            this.PerformSave = new AsyncReactiveCommand();
            this.PerformSave.Subscribe(async _ =>
            {
                // With no selected pattern the empty lambda changes nothing, yet the page still
                // navigates back, unlike the inhibit page's save.
                touch.SelectedPattern.Match(p => p.Mode = SelectedItem.Value.Value, () => { });
                
                await navigationService.GoBackAsync();
            });

        }
        public ReactiveCollection<CheckItemViewModel<PatternRunMode>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<PatternRunMode>> SelectedItem { get; }

        public AsyncReactiveCommand PerformSave { get; }

    }
}
