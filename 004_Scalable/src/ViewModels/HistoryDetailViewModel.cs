/*
 * Shows the history entry chosen in UserTouch, wrapping each newly selected entry in a
 * HistoryItemViewModel that is added to this view model's CompositeDisposable and released with
 * it.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class HistoryDetailViewModel : ViewModelBase
    {
        public HistoryDetailViewModel(UserTouch touch)
        {
            SelectedHistory = touch.ObserveProperty(x => x.SelectedHistory)
                .Choose(x => x)
                .Select(x => new HistoryItemViewModel(x).AddTo(CompositeDisposable))
                .ToReactiveProperty<HistoryItemViewModel>()
                .AddTo(CompositeDisposable);
        }

        public ReactiveProperty<HistoryItemViewModel> SelectedHistory { get; }
    }
}
