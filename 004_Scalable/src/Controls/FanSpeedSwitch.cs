/*
 * Button that shows the current fan speed as an image and moves to the next speed on each tap.
 * Speed, Shift and Mode are two-way bindable, and a change to any of them calls SetSpeedImage.
 * SetSpeedImage builds a file name from all three values, resolves it through ImageProvider and
 * loads it through a cache shared by every instance. A tap writes Speed.Next(Shift) into Speed, so
 * the new speed flows out through the binding and the image updates through the same callback.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Prism.Services;
using Scalable.Drivers;
using Scalable.Providers;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class FanSpeedSwitch : ContentView
    {
		/// <summary>
		/// Static and never cleared, so each resolved path is loaded from file once per process and
		/// the same FileImageSource is reused by every switch.
		/// </summary>
		private static Dictionary<string, FileImageSource> imageCache = new Dictionary<string, FileImageSource>();
		private static readonly IEnumerable<FanSpeed> standardTransition = new[]
		{
			FanSpeed.Auto,
			FanSpeed.HH,
			FanSpeed.H,
			FanSpeed.L,
			FanSpeed.L_Shift,
		};
		private static readonly IEnumerable<FanSpeed> shiftTransition = new[]{
			FanSpeed.Auto,
			FanSpeed.HH,
			FanSpeed.H,
			FanSpeed.L,
			FanSpeed.L_Shift,
			FanSpeed.H_Shift,
		};
		/// <summary>
		/// Created in InitializeLayout; the property callbacks assign its Image, so it must exist
		/// before Speed, Shift or Mode is set.
		/// </summary>
		private ImageButton button;

		public static readonly BindableProperty SpeedProperty =
			BindableProperty.Create(
				nameof(Speed),
				typeof(FanSpeed),
				typeof(FanSpeedSwitch),
				FanSpeed.NoUse,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => OnSpeedChanged(bindable, (FanSpeed)oldValue, (FanSpeed)newValue));

		public FanSpeed Speed
		{
			get { return (FanSpeed)GetValue(SpeedProperty); }
			set { SetValue(SpeedProperty, value); }
		}

		/// <summary>
		/// Until Speed, Shift or Mode changes from its default, no callback runs and this class
		/// assigns no image to the button.
		/// </summary>
		private static void OnSpeedChanged(BindableObject bindable, FanSpeed oldValue, FanSpeed newValue)
		{
			var fanSpeedSwitch = (FanSpeedSwitch)bindable;
			SetSpeedImage(fanSpeedSwitch, newValue, fanSpeedSwitch.Shift, fanSpeedSwitch.Mode);
		}

		public static readonly BindableProperty ShiftProperty =
			BindableProperty.Create(
				nameof(Shift),
				typeof(bool),
				typeof(FanSpeedSwitch),
				false,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => OnShiftChanged(bindable, (bool)oldValue, (bool)newValue));

		public bool Shift
		{
			get { return (bool)GetValue(ShiftProperty); }
			set { SetValue(ShiftProperty, value); }
		}

		private static void OnShiftChanged(BindableObject bindable, bool oldValue, bool newValue)
		{
			var fanSpeedSwitch = (FanSpeedSwitch)bindable;
			SetSpeedImage(fanSpeedSwitch, fanSpeedSwitch.Speed, newValue, fanSpeedSwitch.Mode);
		}

		public static readonly BindableProperty ModeProperty =
			BindableProperty.Create(
				nameof(Mode),
				typeof(RunMode),
				typeof(FanSpeedSwitch),
				RunMode.NoUse,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) => OnModeChanged(bindable, (RunMode)oldValue, (RunMode)newValue));

		public RunMode Mode
		{
			get { return (RunMode)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}

		private static void OnModeChanged(BindableObject bindable, RunMode oldValue, RunMode newValue)
		{
			var fanSpeedSwitch = (FanSpeedSwitch)bindable;
			SetSpeedImage(fanSpeedSwitch, fanSpeedSwitch.Speed, fanSpeedSwitch.Shift, newValue);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Scalable.Controls.FanSpeedSwitch"/> class.
		/// </summary>
		public FanSpeedSwitch()
        {
            InitializeLayout();
        }

        private void InitializeLayout()
        {
			// Density comes from the dependency service, so the service locator must be configured
			// before the switch is created; on tablets the page type is set to Detail before the
			// rates are read.
			var dependency = ServiceLocator.Current.GetInstance<IDependencyService>();
			var provider = dependency.Get<IBaseDensity>();
            var density = provider.Get();

            if (Device.Idiom.Equals(TargetIdiom.Tablet))
            {
                density.PageType = PageType.Detail;
            }

            // Unlike the temperature list, height and width are each scaled by their own rate; for
            // example, a height rate of 1.5 and a width rate of 1.0 give a 63 by 172 image.
            button = new ImageButton
            {
                ImageHeightRequest = 42 * density.DpHeightRate,
                ImageWidthRequest = 172 * density.DpWidthRate,
            };

			button.Clicked += (s, e) =>
			{
				// Next is given the current Shift flag; assigning Speed raises OnSpeedChanged,
				// which swaps the image, and the two-way binding carries the new speed out.
				Speed = Speed.Next(Shift);
			};

            Content = button;
        }

		private static FileImageSource LoadImage(string path)
        {
            FileImageSource image;
            // The cache key is the resolved path returned by ImageProvider, not the bare file
            // name.
            if (imageCache.TryGetValue(path, out image) == false)
            {
				image = (FileImageSource)ImageSource.FromFile(path);
                imageCache.Add(path, image);
            }

            return image;
        }

		private static void SetSpeedImage(FanSpeedSwitch view, FanSpeed speed, bool shift, RunMode mode)
        {
            // The bare name from GetImagePath is mapped to a path before the cache lookup, so a
            // switch with the same speed, shift and mode reuses the image already loaded.
            var imagePath = GetImagePath(speed, shift, mode);
            var path = ImageProvider.GetPath(imagePath);
            view.button.Image = LoadImage(path);
        }

		/// <summary>
		/// Image name = optional "Auto_" prefix + a speed-specific file. Shift chooses a separate
		/// file set only for Auto, HH, H and L.
		/// </summary>
		private static string GetImagePath(FanSpeed speed, bool shift, RunMode mode)
        {
			// NoUse is treated like an auto mode, so the switch shows auto images before a mode
			// is bound.
			var autoImg = mode.IsAuto() || mode == RunMode.NoUse ? "Auto_" : "";

			// For example, H with shift in an auto mode gives "Auto_Af53_ic.png"; L_Shift in a
			// mode that is neither auto nor NoUse gives "Af52_ic.png" whatever the shift flag is;
			// any other speed, such as NoUse, gives an empty name with no prefix.
			switch (speed)
			{
				case FanSpeed.Auto: return autoImg + (shift ? "Af5A_ic.png" : "Af3A_ic.png");
				case FanSpeed.L: return autoImg + (shift ? "Af51_ic.png" : "Af31_ic.png");
				case FanSpeed.L_Shift: return $"{autoImg}Af52_ic.png";
				case FanSpeed.H: return autoImg + (shift ? "Af53_ic.png" : "Af32_ic.png");
				case FanSpeed.H_Shift: return $"{autoImg}Af54_ic.png";
				case FanSpeed.HH: return autoImg + (shift ? "Af55_ic.png" : "Af33_ic.png");
				default: return "";
			}
        }
    }
}
