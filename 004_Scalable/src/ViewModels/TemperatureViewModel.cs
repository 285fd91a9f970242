/*
 * Lets the user pick a temperature unit and, for Celsius, a step of one or one-half degree, then
 * saves the combination as one TemperatureDisplay value. Both pairs of booleans mirror each other
 * like radio buttons, and choosing Fahrenheit forces the one-degree step and disables the step
 * choice.
 */
using System;
using System.Reactive.Linq;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using Xamarin.Forms;

using Scalable.Models;

namespace Scalable.ViewModels
{
    public class TemperatureViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;

		public TemperatureViewModel(INavigationService navigationService, UserSetting userSetting)
		{
            this.navigationService = navigationService;

            // Subscribed before the properties below exist; the handler reads them only when the
            // command runs, after construction.
            this.PerformSave = new AsyncReactiveCommand();
            this.PerformSave.Subscribe(async _ =>
            {
                // Celsius with PitchOne gives CelciusOne, Celsius without it gives
                // CelciusPointFive, and Fahrenheit gives FahrenheitOne whatever the pitch, so both
                // branches overwrite this starting value.
                var display = TemperatureDisplay.CelciusOne;

                if(this.Celcius.Value)
                {
                    display = this.PitchOne.Value ? TemperatureDisplay.CelciusOne : TemperatureDisplay.CelciusPointFive;
                }
                else
                {
                    display = TemperatureDisplay.FahrenheitOne;
                }

                userSetting.SaveTemperature(display);

                // On other idioms the page stays open after saving.
                if (Device.Idiom == TargetIdiom.Phone)
                    await navigationService.GoBackAsync();
            });

            this.Celcius = new ReactiveProperty<bool>(userSetting.TemperatureDisplay.IsCelcius());
            this.Fahrenheit = new ReactiveProperty<bool>(userSetting.TemperatureDisplay.IsFahrenheit());
            // Subscribing replays the current value, so Fahrenheit is set to the opposite of
            // Celcius at once and Celcius's initial reading decides the pair. ReactiveProperty
            // ignores writes of an unchanged value, which stops the two handlers from bouncing
            // back and forth.
            this.Celcius.Subscribe(x => { this.Fahrenheit.Value = !x; });
            this.Fahrenheit.Subscribe(x => { this.Celcius.Value = !x; });

            // Same mirroring for the step size; PitchOne's initial reading decides this pair.
            this.PitchOne = new ReactiveProperty<bool>(userSetting.TemperatureDisplay.IsPitchOne());
            this.PitchPointFive = new ReactiveProperty<bool>(userSetting.TemperatureDisplay.IsPitchPointFive());
            this.PitchOne.Subscribe(x => { this.PitchPointFive.Value = !x; });
            this.PitchPointFive.Subscribe(x => { this.PitchOne.Value = !x; });

            // Switching to Fahrenheit resets the pitch to one degree. This also runs during
            // construction if Fahrenheit starts true.
            this.Fahrenheit
                .Where(x => x)
                .Subscribe(_ => this.PitchOne.Value = true);

            // True only while Celsius is selected. The false passed here is replaced straight away
            // by the current Fahrenheit value.
            PointSelectable = this.Fahrenheit.Select(x => !x).ToReadOnlyReactiveProperty(false);
		}

        public AsyncReactiveCommand PerformSave { get; }
        public ReactiveProperty<bool> Celcius { get; }
        public ReactiveProperty<bool> Fahrenheit { get; }
        public ReactiveProperty<bool> PitchOne { get; }
        public ReactiveProperty<bool> PitchPointFive { get; }
        public ReadOnlyReactiveProperty<bool> PointSelectable { get; }
    }
}
