/*
 * The tests drive converters and labels directly in a headless Xamarin.Forms instance and read the
 * results back without any server. The first test raises ListView and WebView events through their
 * controller interfaces, so EventToCommandBehavior, the converter and the command are crossed in
 * order. The temperature tests build a TemperatureStandardLabel and read back its Text and
 * Opacity. Each test opens its own AppSession scope before calling Forms.Headless.Headless.Init.
 */
using System.Globalization;
using Reactive.Bindings;
using Scalable.Behaviors;
using Scalable.Controls;
using Scalable.Converters;
using Xamarin.Forms;
using System;
using Scalable.Tests.Support;
using Xunit;

namespace Scalable.Tests
{
    /// <summary>The converters that pages feed their commands through, and the temperatures a user reads.</summary>
    public class FormsTests
    {
        [Fact]
        public void EventsReachTheirCommandsAsTheItemOrArgumentsTheConverterGives()
        {
            using var scope = AppSession.Scope();
            Forms.Headless.Headless.Init();
            var tapped = new ReactiveCommand<object>();
            object item = null;
            tapped.Subscribe(x => item = x);
            var list = new ListView { ItemsSource = new[] { "first", "second" } };
            list.Behaviors.Add(new EventToCommandBehavior { EventName = "ItemTapped", Command = tapped, Converter = new ItemTappedEventArgsToItemConverter() });
            ((IListViewController)list).NotifyRowTapped(1, null);
            Assert.Equal("second", item);

            var navigating = new ReactiveCommand<WebNavigatingEventArgs>();
            // The subscriber sets Cancel on the args it receives, so the assert below passes only
            // if the converter passes the same WebNavigatingEventArgs object through to the
            // command.
            navigating.Subscribe(e => e.Cancel = true);
            var web = new WebView();
            web.Behaviors.Add(new EventToCommandBehavior { EventName = "Navigating", Command = navigating, Converter = new LinkTappedEventArgsToItemConverter() });
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://www.example.com/");
            ((IWebViewController)web).SendNavigating(args);
            Assert.True(args.Cancel);

            Assert.Equal(false, new InverseBooleanConverter().Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal("Mon", new DayOfScheduleToShortDayofWeekConverter().Convert(DayOfSchedule.Monday, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData(TemperatureDisplay.CelciusOne, 116, "23°")]
        [InlineData(TemperatureDisplay.CelciusPointFive, 117, "23.5°")]
        [InlineData(TemperatureDisplay.FahrenheitOne, 116, "73°")]
        public void TemperaturesShowInTheChosenUnitAndStep(TemperatureDisplay display, int dt, string text)
        {
            using var scope = AppSession.Scope();
            Forms.Headless.Headless.Init();
            // Each case sets Display before Dt and expects exactly the given text, the format's
            // degree sign included, with the label fully opaque.
            var label = new TemperatureStandardLabel { Format = "{0}°", Display = display, Dt = dt };

            Assert.Equal(text, label.Text);
            Assert.Equal(1, label.Opacity);
        }

        [Fact]
        public void AnUnknownTemperatureKeepsItsPlaceUnseen()
        {
            using var scope = AppSession.Scope();
            Forms.Headless.Headless.Init();
            var label = new TemperatureStandardLabel { Display = TemperatureDisplay.CelciusOne, Dt = 116 };
            // Clearing Dt after a value must set Opacity to 0 rather than hide the label, because
            // a label at opacity 0 still takes its layout space.
            label.Dt = null;

            Assert.Equal(0, label.Opacity);
        }
    }
}
