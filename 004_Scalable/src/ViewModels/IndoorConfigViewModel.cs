/*
 * Mirrors an indoor unit's configuration as read-only reactive properties for binding. The
 * constructor observes one property of the unit's Config object for each view property, so each
 * value follows later changes on that object. Every subscription is added to CompositeDisposable.
 * DisplayVentilation is the only derived value: it merges the ventilation mode and the on/off flag
 * into one localized text.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Models;
using System.Reactive.Linq;

using static Scalable.Resx.AppResources;

namespace Scalable.ViewModels
{
	public class IndoorConfigViewModel : ViewModelBase
	{
		/// <summary>
		/// The unit whose Config supplies every value; it is read only in the constructor.
		/// </summary>
		private readonly IIndoorUnit baseData;

		public IndoorConfigViewModel(IIndoorUnit indoor)
		{
			baseData = indoor;
			EcoTemperatureShift = baseData.Config.ObserveProperty(x => x.EcoTemperatureShift).ToReadOnlyReactiveProperty()
				.AddTo(CompositeDisposable);
			// The type argument is written as Scalable.Save so that it names the type and not this
			// class's Save property.
			Save = baseData.Config.ObserveProperty(x => x.Save).ToReadOnlyReactiveProperty<Scalable.Save>().AddTo(CompositeDisposable);
			VentilationMode = baseData.Config.ObserveProperty(x => x.VentilationMode).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			Ventilation = baseData.Config.ObserveProperty(x => x.Ventilation).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			// CombineLatest emits once both the mode and the flag have produced a value, then
			// again whenever either one changes.
			DisplayVentilation = VentilationMode.CombineLatest(Ventilation, (mode, run) =>
			{
				// A set mode takes precedence over the flag: mode Auto with flag false gives the
				// Auto text, while an unlisted mode gives an empty string without looking at the
				// flag.
				if (mode != null)
				{
					switch (mode)
					{
						// The cases are qualified with the namespace because the VentilationMode
						// property hides the enum's name inside this class.
						case Scalable.VentilationMode.Bypass:
							return VentilationModeBypass;
						case Scalable.VentilationMode.HeatExchange:
							return VentilationModeHeatExchange;
						case Scalable.VentilationMode.Auto:
							return VentilationModeAuto;
						default:
							break;
					}
					return "";
				}
				// The flag decides only when there is no mode: true gives the run text and false
				// gives the stop text. When both are null the result is an empty string.
				if (run != null)
				{
					return run == true ? VentilationRun : Stop;
				}
				return "";
			}).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			SoftCool = baseData.Config.ObserveProperty(x => x.SoftCool).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);

			// Each operating mode has a minimum and a maximum limit, and each one is mirrored on
			// its own with no link between the two.
			CoolMinTemperature = baseData.Config.ObserveProperty(x => x.CoolMinTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			CoolMaxTemperature = baseData.Config.ObserveProperty(x => x.CoolMaxTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			HeatMinTemperature = baseData.Config.ObserveProperty(x => x.HeatMinTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			HeatMaxTemperature = baseData.Config.ObserveProperty(x => x.HeatMaxTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			DryMinTemperature = baseData.Config.ObserveProperty(x => x.DryMinTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			DryMaxTemperature = baseData.Config.ObserveProperty(x => x.DryMaxTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			AutoMinTemperature = baseData.Config.ObserveProperty(x => x.AutoMinTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
			AutoMaxTemperature = baseData.Config.ObserveProperty(x => x.AutoMaxTemperature).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
		}

		public ReadOnlyReactiveProperty<bool> EcoTemperatureShift
		{
			get;
		}
		public ReadOnlyReactiveProperty<Save> Save
		{
			get;
		}
		public ReadOnlyReactiveProperty<VentilationMode?> VentilationMode
		{
			get;
		}
		public ReadOnlyReactiveProperty<bool?> Ventilation
		{
			get;
		}
		public ReadOnlyReactiveProperty<string> DisplayVentilation
		{
			get;
		}
		public ReadOnlyReactiveProperty<bool> SoftCool
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> CoolMinTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> CoolMaxTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> HeatMinTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> HeatMaxTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> DryMinTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> DryMaxTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> AutoMinTemperature
		{
			get;
		}
		public ReadOnlyReactiveProperty<int> AutoMaxTemperature
		{
			get;
		}
	}
}
