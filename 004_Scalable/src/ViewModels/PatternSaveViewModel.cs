/*
 * Offers the five night-setback choices as checkable items and preselects the one matching the
 * Save value of the pattern selected in UserTouch. On save, it copies the selected item's value
 * back onto that pattern and navigates back. SelectedItem follows UserTouch.SelectedPattern, and
 * PerformSave writes through that same property.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Prism.Navigation;
using Scalable.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Resx;

namespace Scalable.ViewModels
{
    /// <summary>
    /// Lets the user choose the night setback (Save) of the selected pattern, and writes the
    /// choice back to that pattern on save.
    /// </summary>
    public class PatternSaveViewModel : ViewModelBase
    {
        public PatternSaveViewModel(INavigationService navigationService, UserTouch touch)
        {
            // Item order here is the display order, and the labels are left empty.
            Items = new ReactiveCollection<CheckItemViewModel<PatternSave>>();
            this.Items.Add(new CheckItemViewModel<PatternSave>(PatternSave.Keep, ""));
            this.Items.Add(new CheckItemViewModel<PatternSave>(PatternSave.None, ""));
            this.Items.Add(new CheckItemViewModel<PatternSave>(PatternSave.X, ""));
            this.Items.Add(new CheckItemViewModel<PatternSave>(PatternSave.Fifty, ""));
            this.Items.Add(new CheckItemViewModel<PatternSave>(PatternSave.Off, ""));

            // First throws if a pattern's Save matches none of the five items, so every
            // PatternSave value a pattern can hold must be listed above.
            this.SelectedItem = touch.ObserveProperty(x => x.SelectedPattern)
                .Choose(s => s)
                .Select(s => this.Items.First(d => d.Value == s.Save))
                .ToReactiveProperty()
                .AddTo(this.CompositeDisposable);

            this.SelectedItem.Value.IsChecked = true;

            this.PerformSave = new AsyncReactiveCommand();
            
            this.PerformSave.Subscribe(async a =>
            {
                // The empty second lambda leaves everything untouched when no pattern is selected,
                // but the page still navigates back.
                touch.SelectedPattern.Match(s => { s.Save = this.SelectedItem.Value.Value;}, ()=>{});
                await navigationService.GoBackAsync();
            });
        }


        public ReactiveCollection<CheckItemViewModel<PatternSave>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<PatternSave>> SelectedItem { get; }

        public AsyncReactiveCommand PerformSave { get; }

    }
}
