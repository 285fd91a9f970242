using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;

namespace Scalable.ViewModels
{
    /// <summary>
    /// The tablet's split view: the zone list is the master and widens while it is extended.
    /// </summary>
    public class MasterViewModel : ViewModelBase
    {
        public MasterViewModel(UserTouch touch)
        {
            IsExtended = touch.ToReactivePropertyAsSynchronized(x => x.IsExtended).AddTo(CompositeDisposable);
        }

        public ReactiveProperty<bool> IsExtended { get; }
    }
}
