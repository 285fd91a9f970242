/*
 * Edits the time of the selected pattern. Time is fed from the pattern's Time property, and
 * PerformSave writes Time back into the pattern before navigating back.
 */
using System;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;

namespace Scalable.ViewModels
{
    public class PatternTimeViewModel : ViewModelBase
    {
        public PatternTimeViewModel(INavigationService navigationService, UserTouch touch) : base()
        {
            Time = touch.ObserveProperty(x => x.SelectedPattern).Choose(s => s)
                .Select(s => s.Time)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ => {
                // Match's second handler is empty, so on that branch nothing is written, but the
                // page still navigates back.
                touch.SelectedPattern.Match(p => {
                    p.Time = Time.Value;
                }, () => { });
                await navigationService.GoBackAsync();
            });
        }

        /// <summary>時間</summary>
        public ReactiveProperty<TimeSpan> Time { get; }

        /// <summary>保存処理</summary>
        public AsyncReactiveCommand PerformSave { get; }
    }
}
