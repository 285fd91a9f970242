/*
 * Lets the user pick one of three inhibit rules (Keep, Enable, Prohibited) for the pattern held in
 * UserTouch and writes it back on save. The checked item starts from the selected pattern's
 * Inhibit. While Prohibited is checked, a command opens the value page, whose result comes back
 * through OnNavigatingTo and is stored in prohibitedValue. Saving copies the chosen rule into the
 * pattern's InhibitValue and goes back, but refuses Prohibited while no value is held.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Scalable;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Reactive.Bindings;
using Prism.Navigation;
using Scalable.Services;
using Reactive.Bindings.Extensions;

namespace Scalable.ViewModels
{
    public class PatternInhibitViewModel : ViewModelBase, INavigatingAware
    {
        /// <summary>
        /// Shared by the constructor's lambdas and OnNavigatingTo. The lambdas read the field at
        /// run time, so they see any value assigned after construction.
        /// </summary>
        private Option<Inhibit> prohibitedValue;

        public PatternInhibitViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch)
        {
            // Holds the restriction value only when the selected pattern already uses
            // Prohibited; for any other rule it starts as none, so saving that rule
            // requires a value picked on the value page first.
            prohibitedValue = touch.SelectedPattern.Filter(p => p.Inhibit == PatternInhibit.Prohibited).Bind(p => p.InhibitValue);

            // Order matters: the Last call below depends on Prohibited being the final item.
            this.Items = new ReactiveCollection<CheckItemViewModel<PatternInhibit>>
            {
                new CheckItemViewModel<PatternInhibit>(PatternInhibit.Keep, "", false),
                new CheckItemViewModel<PatternInhibit>(PatternInhibit.Enable, "", false),
                new CheckItemViewModel<PatternInhibit>(PatternInhibit.Prohibited, "", true),
            };
            // The Prohibited item; its IsChecked drives whether PerformProhibited can execute.
            var item = Items.Last();

            // Choose passes only when a pattern is selected. First throws if the pattern's Inhibit
            // is not one of the three listed values.
            this.SelectedItem = touch
                .ObserveProperty(x => x.SelectedPattern)
                .Choose(s => s)
                .Select(s => this.Items.First(d => d.Value == s.Inhibit))
                .ToReactiveProperty()
                .AddTo(this.CompositeDisposable);
            // Requires a pattern to be selected at construction: Value comes from
            // ObserveProperty's first emission, and if that emission is filtered out by Choose,
            // Value stays null.
            this.SelectedItem.Value.IsChecked = true;

            // The command can execute only while the last item, Prohibited, is checked.
            this.PerformProhibited = item
                .ObserveProperty(x => x.IsChecked)
                .ToAsyncReactiveCommand();
            this.PerformProhibited.Subscribe(async _ =>
            {
                var navigationParameter = new NavigationParameters();
                // Passes the current value to the value page, or Enable when none is held yet;
                // the chosen value comes back through OnNavigatingTo.
                navigationParameter.Add("Inhibit", prohibitedValue.GetOr(Inhibit.Enable));
                await navigationService.NavigateAsync("PatternInhibitValuePage", navigationParameter);
            });

            this.PerformSave = new AsyncReactiveCommand();
            this.PerformSave.Subscribe(async _ =>
            {
                // Match runs the lambda only when a pattern is selected; otherwise it yields a
                // failed NavigationResult and the page stays open.
                await touch.SelectedPattern.Match(p =>
                {
                    switch (this.SelectedItem.Value.Value)
                    {
                        case PatternInhibit.Keep:
                            p.InhibitValue = Option.None;
                            break;
                        case PatternInhibit.Enable:
                            p.InhibitValue = Option.Some(Inhibit.Enable);
                            break;
                        case PatternInhibit.Prohibited:
                            // Example: a pattern with rule Enable is switched to Prohibited
                            // without visiting the value page, so prohibitedValue is none and the
                            // save stops here.
                            if (prohibitedValue.IsNone)
                            {
                                formsDialogService.DisplayAlertAsync("", AppResources.NotSelectedProhibitionItemMessage, AppResources.OK);
                                // Returning here skips GoBackAsync, so the pattern is left
                                // unchanged and the user stays on this page.
                                return Task.FromResult<INavigationResult>(new NavigationResult { Success = false });
                            }
                            p.InhibitValue = prohibitedValue;
                            break;
                        default:
                            break;
                    }

                    return navigationService.GoBackAsync();
                }, () => Task.FromResult<INavigationResult>(new NavigationResult { Success = false }));
            });
        }
        public ReactiveCollection<CheckItemViewModel<PatternInhibit>> Items { get; }
        public ReactiveProperty<CheckItemViewModel<PatternInhibit>> SelectedItem { get; }

        public AsyncReactiveCommand PerformProhibited { get; }
        public AsyncReactiveCommand PerformSave { get; }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // Updates only when an Inhibit value was passed; arriving without one keeps the
            // current value.
            if (parameters.ContainsKey("Inhibit") && parameters.TryGetValue("Inhibit", out Inhibit value))
            {
                this.prohibitedValue = Option.Some(value);
            }
        }
    }
}
