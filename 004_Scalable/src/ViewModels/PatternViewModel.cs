/*
 * Exposes one schedule pattern to the view as read-only reactive properties that follow three
 * sources: the master supplies Name, the user setting supplies TemperatureDisplay, and the pattern
 * supplies everything else. Each property is built with ObserveProperty, which pushes the current
 * value at subscription and again on every change notification, so every property holds a value as
 * soon as the constructor returns. Every subscription is added to CompositeDisposable, so
 * disposing the view model stops tracking the models. Title is derived from two of these
 * properties rather than read from a model.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternViewModel : ViewModelBase
    {
        public PatternViewModel(IMasterSchedule master, ISchedulePattern pattern, UserSetting setting)
        {
            Name = master.ObserveProperty(x => x.Name)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            DayOfSchedule = pattern.ObserveProperty(x => x.DayOfSchedule)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            // The pattern stores a TimeSpan, but the view gets a DateTime. Adding the span to
            // DateTime.MinValue keeps the time of day, so 07:30 becomes 07:30 on that first day. A
            // span of 25:00 would show as 01:00 one day later.
            Time = pattern.ObserveProperty(x => x.Time)
                .Select(x => DateTime.MinValue + x) // TimeSpan to DateTime
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            OnOff = pattern.ObserveProperty(x => x.OnOff)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            Mode = pattern.ObserveProperty(x => x.Mode)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            SetTemperature = pattern.ObserveProperty(x => x.SetTemperature)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            Inhibit = pattern.ObserveProperty(x => x.Inhibit)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            ReturnBack = pattern.ObserveProperty(x => x.ReturnBack)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            Save = pattern.ObserveProperty(x => x.Save)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            VentilationMode = pattern.ObserveProperty(x => x.VentilationMode)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            VentilationOnOff = pattern.ObserveProperty(x => x.VentilationOnOff)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            TemperatureDisplay = setting.ObserveProperty(x => x.TemperatureDisplay)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            IsRegistered = pattern.ObserveProperty(x => x.IsRegistered)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            IsChanged = pattern.ObserveProperty(x => x.IsChanged)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            // CombineLatest waits until both inputs have a value and then recomputes on a change
            // to either, so renaming the master or moving the pattern to another day both refresh
            // Title. The day is formatted with the ddd format string, followed by a spaced colon
            // and then the name.
            Title = Name
                .CombineLatest(DayOfSchedule, (name, dayOfSchedule) => $"{dayOfSchedule:ddd} : {name}")
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
        }

        public ReadOnlyReactiveProperty<string> Name { get; }
        public ReadOnlyReactiveProperty<DayOfSchedule> DayOfSchedule { get; }
        public ReadOnlyReactiveProperty<DateTime> Time { get; }
        public ReadOnlyReactiveProperty<PatternRunStop> OnOff { get; }
        public ReadOnlyReactiveProperty<PatternRunMode> Mode { get; }
        public ReadOnlyReactiveProperty<Option<int>> SetTemperature { get; }
        public ReadOnlyReactiveProperty<PatternInhibit> Inhibit { get; }
        public ReadOnlyReactiveProperty<PatternReturnBack> ReturnBack { get; }
        public ReadOnlyReactiveProperty<PatternSave> Save { get; }
        public ReadOnlyReactiveProperty<PatternVentilationMode> VentilationMode { get; }
        public ReadOnlyReactiveProperty<PatternVentilationRunStop> VentilationOnOff { get; }
        public ReadOnlyReactiveProperty<TemperatureDisplay> TemperatureDisplay { get; }
        public ReadOnlyReactiveProperty<bool> IsRegistered { get; }
        public ReadOnlyReactiveProperty<bool> IsChanged { get; }
        public ReadOnlyReactiveProperty<string> Title { get; }
    }
}
