/*
 * Edits three inhibit switches, RunStop, Mode and Temperature, as a round trip. The calling page
 * passes an Inhibit value, and OnNavigatingTo unpacks its flags into the switches. The save
 * command packs the switches back into an Inhibit and returns it to the caller under the same
 * parameter key.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Services;
using Scalable.Models;
using Xamarin.Essentials;

using System;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternInhibitValueViewModel : ViewModelBase, INavigatingAware
    {
        public ReactiveProperty<bool> RunStop { get; }
        public ReactiveProperty<bool> Mode { get; }
        public ReactiveProperty<bool> Temperature { get; }

        public AsyncReactiveCommand PerformSave { get; }


        public PatternInhibitValueViewModel(INavigationService navigationService) : base()
        {
            RunStop = new ReactiveProperty<bool>();
            Mode = new ReactiveProperty<bool>();
            Temperature = new ReactiveProperty<bool>();

            // 何かの値が変更されたら保存ボタンが押せるようにする
            var canSaveCommand = RunStop.CombineLatest(Mode, (x, y) => x | y)
                                        .CombineLatest(Temperature, (x, y) => x | y);

            // The three values are ORed, so the command is enabled only while at least one switch
            // is on; with all three off, saving cannot run.
            PerformSave = canSaveCommand.ToAsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                // Builds the flags from the three switches. For example, RunStop and Temperature
                // on gives Inhi_R | Inhi_T.
                Inhibit inhibit = (Inhibit.Enable
                                  | (RunStop.Value ? Inhibit.Inhi_R : Inhibit.Enable)
                                  | (Mode.Value ? Inhibit.Inhi_M : Inhibit.Enable)
                                  | (Temperature.Value ? Inhibit.Inhi_T : Inhibit.Enable));

                // The key nameof(Inhibit) is the one OnNavigatingTo reads, so the previous page
                // gets the result under the same name.
                await navigationService.GoBackAsync(new NavigationParameters { { nameof(Inhibit), inhibit } });
            });

        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // Navigating here requires an Inhibit parameter; without one, the page throws before
            // any switch is set.
            if (!parameters.TryGetValue<Inhibit>(nameof(Inhibit), out var inhibit)) throw new InvalidOperationException("手元禁止設定が必要です。");

            // These assignments feed canSaveCommand, so arriving with any of the three flags set
            // enables save at once.
            RunStop.Value = inhibit.HasFlag(Inhibit.Inhi_R);
            Mode.Value = inhibit.HasFlag(Inhibit.Inhi_M);
            Temperature.Value = inhibit.HasFlag(Inhibit.Inhi_T);
        }
    }
}
