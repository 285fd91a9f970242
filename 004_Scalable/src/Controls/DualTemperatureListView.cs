/*
 * Places a heating temperature list and a cooling temperature list side by side and keeps the two
 * consistent. The display unit, run mode, templates and rotation are forwarded to both inner
 * lists, while the range limits and the cooling-only flags go to one list each. Selections flow
 * both ways. A reactive subscription pushes each list's SelectedValue into SelectedHeatValue or
 * SelectedCoolValue, and those properties' callbacks write the value back into the list and narrow
 * the other list's range, so heating cannot exceed cooling. The inner lists are built in the
 * constructor, before any property callback can reach them.
 */
using System;
using Xamarin.Forms;
using Scalable.Utilities;
using Scalable.Providers;
using Prism.Services;
using System.Windows.Input;
using System.Reactive.Linq;
using CommonServiceLocator;
using Scalable.Drivers;
using Scalable.Converters;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using System.Linq;

namespace Scalable.Controls
{
	public class DualTemperatureListView : StackLayout
	{
		/// <summary>
		/// Heating list, the first child of the stack; its Maximum follows the cooling selection.
		/// </summary>
		TemperatureListView heatList;

		/// <summary>
		/// Cooling list, the second child of the stack; its Minimum follows the heating selection,
		/// and it alone receives Soft and IsAutoCool.
		/// </summary>
		TemperatureListView coolList;

		public DualTemperatureListView()
		{
			// InitializeLayout must run in the constructor because every property-changed callback
			// below dereferences heatList and coolList, and would throw if a property were set
			// before the lists exist.
			HorizontalOptions = LayoutOptions.CenterAndExpand;

			// 画面レイアウトの初期化
			InitializeLayout();
		}

		public static readonly BindableProperty MinimumProperty =
			BindableProperty.Create(
				nameof(Minimum),
				typeof(int),
				typeof(DualTemperatureListView),
				0,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Minimum sets only the heating list's floor; the cooling list's floor is
					// driven by SelectedHeatValue and falls back to this value only when the
					// heating selection is null.
					control.heatList.Minimum = (int)newValue;
				});

		public int Minimum
		{
			get { return (int)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public static readonly BindableProperty MaximumProperty =
			BindableProperty.Create(
				nameof(Maximum),
				typeof(int),
				typeof(DualTemperatureListView),
				100,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Maximum sets only the cooling list's ceiling; the heating list's ceiling
					// follows SelectedCoolValue and falls back to this value only when the cooling
					// selection is null.
					control.coolList.Maximum = (int)newValue;
				});

		public int Maximum
		{
			get { return (int)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public static readonly BindableProperty DisplayProperty =
			BindableProperty.Create(
				nameof(Display),
				typeof(TemperatureDisplay),
				typeof(DualTemperatureListView),
				TemperatureDisplay.CelciusOne,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Both lists always show the same unit.
					control.heatList.Display = (TemperatureDisplay)newValue;
					control.coolList.Display = (TemperatureDisplay)newValue;
				});

		public TemperatureDisplay Display
		{
			get { return (TemperatureDisplay)GetValue(DisplayProperty); }
			set { SetValue(DisplayProperty, value); }
		}

		public static readonly BindableProperty ModeProperty =
			BindableProperty.Create(
				nameof(Mode),
				typeof(RunMode),
				typeof(DualTemperatureListView),
				RunMode.NoUse,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) => OnModeChanged(bindable, (RunMode)oldValue, (RunMode)newValue));

		private static void OnModeChanged(BindableObject bindable, RunMode oldValue, RunMode newValue)
		{
			var control = (DualTemperatureListView)bindable;
			// Both lists start in Dry from InitializeLayout, and this callback runs only when Mode
			// actually changes, so a Mode left at its NoUse default never reaches them.
			control.coolList.Mode = newValue;
			control.heatList.Mode = newValue;
		}

		public RunMode Mode
		{
			get { return (RunMode)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}

		public static readonly BindableProperty SoftProperty =
			BindableProperty.Create(
				nameof(Soft),
				typeof(bool),
				typeof(DualTemperatureListView),
				false,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) => OnSoftChanged(bindable, (bool)oldValue, (bool)newValue));

		private static void OnSoftChanged(BindableObject bindable, bool oldValue, bool newValue)
		{
			var control = (DualTemperatureListView)bindable;
			// Soft goes to the cooling list only; the heating list is fixed to false when it is
			// built.
			control.coolList.Soft = newValue;
		}

		public bool Soft
		{
			get { return (bool)GetValue(SoftProperty); }
			set { SetValue(SoftProperty, value); }
		}

		public static readonly BindableProperty IsAutoCoolProperty =
			BindableProperty.Create(
				nameof(IsAutoCool),
				typeof(bool),
				typeof(DualTemperatureListView),
				false,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) => OnAutoCoolChanged(bindable, (bool)oldValue, (bool)newValue));

		private static void OnAutoCoolChanged(BindableObject bindable, bool oldValue, bool newValue)
		{
			var control = (DualTemperatureListView)bindable;
			// The auto-cool state is passed to the cooling list only.
			control.coolList.IsAutoCool = newValue;
		}

		public bool IsAutoCool
		{
			get { return (bool)GetValue(IsAutoCoolProperty); }
			set { SetValue(IsAutoCoolProperty, value); }
		}

		public static BindableProperty UpperLowerTemperatureTemplateProperty =
			BindableProperty.Create(
				nameof(UpperLowerTemperatureTemplate),
				typeof(DataTemplate),
				typeof(DualTemperatureListView),
				null,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Templates and rotation set after construction arrive here; the copies made
					// in InitializeLayout only carry the defaults (null templates, rotation 20),
					// because the outer properties are still unset when the lists are built.
					control.heatList.UpperLowerTemperatureTemplate = (DataTemplate)newValue;
					control.coolList.UpperLowerTemperatureTemplate = (DataTemplate)newValue;
				});

		public DataTemplate UpperLowerTemperatureTemplate
		{
			get { return (DataTemplate)GetValue(UpperLowerTemperatureTemplateProperty); }
			set { SetValue(UpperLowerTemperatureTemplateProperty, value); }
		}

		public static readonly BindableProperty UpperLowerRotationProperty =
			BindableProperty.Create(
				nameof(UpperLowerRotation),
				typeof(double),
				typeof(DualTemperatureListView),
				20d,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					control.heatList.UpperLowerRotation = (double)newValue;
					control.coolList.UpperLowerRotation = (double)newValue;
				});

		public double UpperLowerRotation
		{
			get { return (double)GetValue(UpperLowerRotationProperty); }
			set { SetValue(UpperLowerRotationProperty, value); }
		}

		public static BindableProperty SelectedTemperatureTemplateProperty =
			BindableProperty.Create(
				nameof(SelectedTemperatureTemplate),
				typeof(DataTemplate),
				typeof(DualTemperatureListView),
				null,
				BindingMode.OneWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					control.heatList.SelectedTemperatureTemplate = (DataTemplate)newValue;
					control.coolList.SelectedTemperatureTemplate = (DataTemplate)newValue;
				});

		public DataTemplate SelectedTemperatureTemplate
		{
			get { return (DataTemplate)GetValue(SelectedTemperatureTemplateProperty); }
			set { SetValue(SelectedTemperatureTemplateProperty, value); }
		}

		public static readonly BindableProperty SelectedHeatValueProperty =
			BindableProperty.Create(
				nameof(SelectedHeatValue),
				typeof(int?),
				typeof(DualTemperatureListView),
				0,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Writing the value back into the list closes the loop with the subscription
					// in InitializeLayout; if the list reports the same value again, setting
					// SelectedHeatValue to a value it already holds raises no further change.
					control.heatList.SelectedValue = (int?)newValue;
					// The heating selection becomes the cooling list's floor, so cooling can never
					// be set below heating, e.g. heating 20 leaves cooling choices starting at 20.
					// With no heating selection the floor is Minimum.
					control.coolList.Minimum = (int?)newValue ?? control.Minimum;
				});

		public int? SelectedHeatValue
		{
			get { return (int?)GetValue(SelectedHeatValueProperty); }
			set { SetValue(SelectedHeatValueProperty, value); }
		}

		public static readonly BindableProperty SelectedCoolValueProperty =
			BindableProperty.Create(
				nameof(SelectedCoolValue),
				typeof(int?),
				typeof(DualTemperatureListView),
				0,
				BindingMode.TwoWay,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var control = (DualTemperatureListView)bindable;
					// Same round trip as for heating, using the cooling list.
					control.coolList.SelectedValue = (int?)newValue;
					// The cooling selection becomes the heating list's ceiling, mirroring the rule
					// above. With no cooling selection the ceiling is Maximum.
					control.heatList.Maximum = (int?)newValue ?? control.Maximum;
				});

		public int? SelectedCoolValue
		{
			get { return (int?)GetValue(SelectedCoolValueProperty); }
			set { SetValue(SelectedCoolValueProperty, value); }
		}

		private void InitializeLayout()
		{
			// The screen density from the dependency service scales the list widths, so the
			// service locator must be configured before this control is constructed.
			var dependency = ServiceLocator.Current.GetInstance<IDependencyService>();
			var provider = dependency.Get<IBaseDensity>();
			var density = provider.Get();

			if (Device.Idiom.Equals(TargetIdiom.Tablet))
			{
				// The page type is switched to Detail before the rates are read below, so on
				// tablets the rates come from the density object with that page type set.
				density.PageType = PageType.Detail;
			}

			// The smaller rate scales both lists evenly; for example, a height rate of 1.2 and a
			// width rate of 0.9 give a rate of 0.9 and a width request of 144 per list.
			var rate = Math.Min(density.DpHeightRate, density.DpWidthRate);

			coolList = new TemperatureListView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IconSource = "List_Cool_ic.png",
				WidthRequest = 160 * rate,
				Mode = RunMode.Dry,
				UpperLowerRotation = UpperLowerRotation,
				UpperLowerTemperatureTemplate = UpperLowerTemperatureTemplate,
				SelectedTemperatureTemplate = SelectedTemperatureTemplate
			};

			heatList = new TemperatureListView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IconSource = "List_Heat_ic.png",
				WidthRequest = 160 * rate,
				Mode = RunMode.Dry,
				Soft = false,
				UpperLowerRotation = UpperLowerRotation,
				UpperLowerTemperatureTemplate = UpperLowerTemperatureTemplate,
				SelectedTemperatureTemplate = SelectedTemperatureTemplate
			};

			// Zero spacing and padding let the two lists sit flush against each other.
			Orientation = StackOrientation.Horizontal;
			Spacing = 0;

			Padding = 0;

			// Heating is added first and cooling second, regardless of the order in which they
			// were created.
			Children.Add(heatList);
			Children.Add(coolList);

			// isPushCurrentValueAtFirst: true also emits the current value at once, so the outer property picks up the
			// list's initial selection straight away.
			heatList
				.ObserveProperty(x => x.SelectedValue, isPushCurrentValueAtFirst: true)
				.Subscribe(heat =>
				{
					// Keeps SelectedHeatValue in step with the user's choice in the heating list;
					// its callback then raises coolList.Minimum to match.
					SelectedHeatValue = heat;
				});

			coolList
				.ObserveProperty(x => x.SelectedValue, isPushCurrentValueAtFirst: true)
				.Subscribe(cool =>
				{
					// Keeps SelectedCoolValue in step with the cooling list; its callback then
					// lowers heatList.Maximum to match.
					SelectedCoolValue = cool;
				});
		}
	}
}
