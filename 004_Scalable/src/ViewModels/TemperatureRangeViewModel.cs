/*
 * Lets a user view and edit the minimum and maximum temperatures for the cool, heat, dry and auto
 * modes of the selected indoor unit. The constructor copies the unit's config into eight private
 * reactive fields. It exposes them as read-only properties that also re-emit whenever the
 * temperature display setting changes, and builds mode labels that carry the current unit. The
 * edit command finds a field by name through reflection and navigates to an edit page with its
 * name and value. OnNavigatingTo writes an incoming value back by the same lookup. Save checks
 * each pair and copies all eight values into the unit's config.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class TemperatureRangeViewModel : ViewModelBase, INavigatingAware
    {
        private readonly UserSetting setting;
        /// <summary>
        /// Set once from the account permission in the constructor and used as the can-execute
        /// source of both commands, so neither command runs while it is false.
        /// </summary>
        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();
        public ReadOnlyReactiveProperty<int> CoolMinTemperature { get; }
        public ReadOnlyReactiveProperty<int> CoolMaxTemperature { get; }
        public ReadOnlyReactiveProperty<int> HeatMinTemperature { get; }
        public ReadOnlyReactiveProperty<int> HeatMaxTemperature { get; }
        public ReadOnlyReactiveProperty<int> DryMinTemperature { get; }
        public ReadOnlyReactiveProperty<int> DryMaxTemperature { get; }
        public ReadOnlyReactiveProperty<int> AutoMinTemperature { get; }
        public ReadOnlyReactiveProperty<int> AutoMaxTemperature { get; }
        public ReadOnlyReactiveProperty<string> CoolTemperatureLabel { get; }
        public ReadOnlyReactiveProperty<string> HeatTemperatureLabel { get; }
        public ReadOnlyReactiveProperty<string> DryTemperatureLabel { get; }
        public ReadOnlyReactiveProperty<string> AutoTemperatureLabel { get; }
        /// <summary>
        /// Mirrors the setting's TemperatureDisplay, starting from the enum default until the
        /// setting's observable emits.
        /// </summary>
        public ReadOnlyReactiveProperty<TemperatureDisplay> TemperatureDisplay { get; }
        /// <summary>
        /// Working copies of the eight limits, edited here and written to the config only on save.
        /// The reflection in the edit command and OnNavigatingTo builds a field name as "valueOf"
        /// plus a property name. Renaming any of these fields makes that lookup return null and
        /// throw at runtime.
        /// </summary>
        private readonly ReactiveProperty<int> valueOfCoolMinTemperature;
        private readonly ReactiveProperty<int> valueOfCoolMaxTemperature;
        private readonly ReactiveProperty<int> valueOfHeatMinTemperature;
        private readonly ReactiveProperty<int> valueOfHeatMaxTemperature;
        private readonly ReactiveProperty<int> valueOfDryMinTemperature;
        private readonly ReactiveProperty<int> valueOfDryMaxTemperature;
        private readonly ReactiveProperty<int> valueOfAutoMinTemperature;
        private readonly ReactiveProperty<int> valueOfAutoMaxTemperature;
        public AsyncReactiveCommand<string> PerformTemperatureRangeEdit { get; }
        public AsyncReactiveCommand PerformSave { get; }

        public TemperatureRangeViewModel(INavigationService navigationService,
                                         IFormsDialogService formsDialogService,
                                         UserTouch touch,
                                         UserSetting setting,
                                         UserAccount account)
        {
            this.setting = setting;
            TemperatureDisplay = setting.ObserveProperty(x => x.TemperatureDisplay)
                                        .ToReadOnlyReactiveProperty(default(TemperatureDisplay));
            valueOfCoolMinTemperature = new ReactiveProperty<int>();
            valueOfCoolMaxTemperature = new ReactiveProperty<int>();
            valueOfHeatMinTemperature = new ReactiveProperty<int>();
            valueOfHeatMaxTemperature = new ReactiveProperty<int>();
            valueOfDryMinTemperature = new ReactiveProperty<int>();
            valueOfDryMaxTemperature = new ReactiveProperty<int>();
            valueOfAutoMinTemperature = new ReactiveProperty<int>();
            valueOfAutoMaxTemperature = new ReactiveProperty<int>();

            // With no selected indoor unit every field stays 0, and IsValidRange then rejects a
            // save because 0 < 0 is false.
            touch.SelectedIndoor.Match(
                (indoor) =>
                {
                    valueOfCoolMinTemperature.Value = indoor.Config.CoolMinTemperature;
                    valueOfCoolMaxTemperature.Value = indoor.Config.CoolMaxTemperature;
                    valueOfHeatMinTemperature.Value = indoor.Config.HeatMinTemperature;
                    valueOfHeatMaxTemperature.Value = indoor.Config.HeatMaxTemperature;
                    valueOfDryMinTemperature.Value = indoor.Config.DryMinTemperature;
                    valueOfDryMaxTemperature.Value = indoor.Config.DryMaxTemperature;
                    valueOfAutoMinTemperature.Value = indoor.Config.AutoMinTemperature;
                    valueOfAutoMaxTemperature.Value = indoor.Config.AutoMaxTemperature;
                },
                () => { });

            // CombineLatest makes the public value re-emit whenever the display unit changes, so
            // bindings refresh, but the number itself is never converted. It emits only once both
            // sources have produced a value.
            CoolMinTemperature = valueOfCoolMinTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            CoolMaxTemperature = valueOfCoolMaxTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            HeatMinTemperature = valueOfHeatMinTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            HeatMaxTemperature = valueOfHeatMaxTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            DryMinTemperature = valueOfDryMinTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            DryMaxTemperature = valueOfDryMaxTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            AutoMinTemperature = valueOfAutoMinTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            AutoMaxTemperature = valueOfAutoMaxTemperature
                .CombineLatest(TemperatureDisplay, (x, _) => x)
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Each label is the mode's resource text followed by the unit string in parentheses,
            // and is rebuilt whenever TemperatureDisplay changes.
            CoolTemperatureLabel = TemperatureDisplay.Select(
                display => AppResources.TemperatureRangeCool + " (" + GetUnitString(display) + ")")
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            HeatTemperatureLabel = TemperatureDisplay.Select(
                display => AppResources.TemperatureRangeHeat + " (" + GetUnitString(display) + ")")
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            DryTemperatureLabel = TemperatureDisplay.Select(
                display => AppResources.TemperatureRangeDry + " (" + GetUnitString(display) + ")")
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);
            AutoTemperatureLabel = TemperatureDisplay.Select(
                display => AppResources.TemperatureRangeAuto + " (" + GetUnitString(display) + ")")
                .ToReadOnlyReactiveProperty()
                .AddTo(CompositeDisposable);

            // Evaluated once, so a later change in the account's permission is not reflected while
            // this view model lives.
            IsEditable.Value = account.AllowEditSetting();
            // The command parameter must be a suffix that matches one of the private fields, such
            // as "CoolMinTemperature" for valueOfCoolMinTemperature.
            PerformTemperatureRangeEdit = IsEditable.ToAsyncReactiveCommand<string>();
            PerformTemperatureRangeEdit.Subscribe(async propertyName =>
                await touch.SelectedIndoor.Match(
                    async indoor =>
                    {
                        // GetDeclaredField looks only at fields declared on the runtime type
                        // itself. A subclass of this view model would therefore not find these
                        // private fields and would throw here.
                        var declaredProperty = GetType().GetTypeInfo().GetDeclaredField("valueOf" + propertyName);
                        var target = (ReactiveProperty<int>)declaredProperty.GetValue(this);

                        // The edit page receives the property name with the current value, the
                        // same keys that OnNavigatingTo reads.
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("PropertyName", propertyName);
                        navigationParameters.Add("Temperature", target.Value);
                        await navigationService.NavigateAsync("TemperatureRangeEditPage", navigationParameters);
                    },
                    async () => await Task.FromResult(0)));

            PerformSave = IsEditable.ToAsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                // An invalid range only shows an alert, leaving both the config and the page
                // unchanged.
                if (!IsValidRange())
                {
                    await formsDialogService.DisplayAlertAsync("",
                                                                   AppResources.InputIncorrectValueMessage,
                                                                   AppResources.OK);
                }
                else
                {
                    // Values are written straight into the selected unit's Config object. With no
                    // unit selected nothing is written, yet the page still navigates back.
                    touch.SelectedIndoor.Match((indoor) =>
                    {
                        indoor.Config.CoolMinTemperature = valueOfCoolMinTemperature.Value;
                        indoor.Config.CoolMaxTemperature = valueOfCoolMaxTemperature.Value;
                        indoor.Config.HeatMinTemperature = valueOfHeatMinTemperature.Value;
                        indoor.Config.HeatMaxTemperature = valueOfHeatMaxTemperature.Value;
                        indoor.Config.DryMinTemperature = valueOfDryMinTemperature.Value;
                        indoor.Config.DryMaxTemperature = valueOfDryMaxTemperature.Value;
                        indoor.Config.AutoMinTemperature = valueOfAutoMinTemperature.Value;
                        indoor.Config.AutoMaxTemperature = valueOfAutoMaxTemperature.Value;
                    }, () => { });
                    await navigationService.GoBackAsync();
                }
            });
        }

        /// <summary>
        /// Chooses the unit text from the display setting's IsCelcius check; every other setting
        /// gets the Fahrenheit string.
        /// </summary>
        private static string GetUnitString(TemperatureDisplay display)
        {
            return display.IsCelcius() ? AppResources.UnitCelsius : AppResources.UnitFahrenheit;
        }

        /// <summary>
        /// Uses strict comparison, so equal bounds are rejected. For example, a cool minimum of 20
        /// with a maximum of 20 fails, while 20 and 21 pass. All four mode pairs must pass for a
        /// save.
        /// </summary>
        private bool IsValidRange()
        {
            return (valueOfCoolMinTemperature.Value < valueOfCoolMaxTemperature.Value)
                && (valueOfHeatMinTemperature.Value < valueOfHeatMaxTemperature.Value)
                && (valueOfDryMinTemperature.Value < valueOfDryMaxTemperature.Value)
                && (valueOfAutoMinTemperature.Value < valueOfAutoMaxTemperature.Value);
        }

        /// <summary>
        /// Runs only when a "PropertyName" parameter is present. "Temperature" must then also be
        /// present and hold an int, or the indexer or cast throws.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("PropertyName", out string propertyName))
            {
                var value = (int)parameters["Temperature"];
                // Same name-based field lookup as the edit command. Setting the field flows
                // through CombineLatest to the matching public property, so the page shows the new
                // value before it is saved.
                var declaredProperty = GetType().GetTypeInfo().GetDeclaredField("valueOf" + propertyName);
                var target = (ReactiveProperty<int>)declaredProperty.GetValue(this);
                target.Value = value;
            }
        }
    }
}
