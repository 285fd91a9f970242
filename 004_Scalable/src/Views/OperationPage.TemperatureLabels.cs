/*
 * Builds the two item templates for temperature labels: a smaller, dimmed one and a larger
 * selected one. Both go through one factory that turns dp strings into sizes with
 * DensityExtension, then bind the display to each item's TemperatureDisplay.Value and set a thin
 * platform font.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Scalable.Controls;

namespace Scalable.Views
{
	public partial class OperationPage : ContentPage, ISecondaryExpandable
	{
		private readonly DataTemplate temperatureTemplate = new DataTemplate(CreateTemperatureLabel);
		private readonly DataTemplate selectedTemperatureTemplate = new DataTemplate(CreateSelectedTemperatureLabel);

		private static double Density(string dp)
		{
			var extension = new DensityExtension
			{
				type = "Minimun",
				pageType = PageType.Detail,
				Dp = dp
			};
			// The extension is called directly instead of from XAML, with no service provider, and
			// its result is unboxed as a double.
			return (double)((IMarkupExtension)extension).ProvideValue(null);
		}

		private static TemperatureLabel CreateLabel(string height, string integerSize, string decimalSize, string unitSize)
		{
			var label = new TemperatureLabel
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = Density(height)
			};
			label.IntegerFontSize = Density(integerSize);
			label.DecimalFontSize = Density(decimalSize);
			label.UnitFontSize = Density(unitSize);
			return label;
		}

		private static void ApplyDisplay(TemperatureLabel label)
		{
			label.SetBinding(TemperatureLabel.DisplayProperty, new Binding("TemperatureDisplay.Value"));
			var fontFamily = new OnPlatform<string>
			{
				iOS = "HelveticaNeue-UltraLight",
				Android = "sans-serif-thin"
			};
			// The cast uses OnPlatform's conversion to pick the family for the running platform.
			label.SetValue(TemperatureLabel.FontFamilyProperty, (string)fontFamily);
		}

		private static object CreateTemperatureLabel()
		{
			var label = CreateLabel("64", "60", "40", "18");
			// Unselected labels draw at 40% opacity, while the selected variant keeps full opacity
			// and sets IsSelected instead.
			label.Opacity = 0.4;
			ApplyDisplay(label);
			return label;
		}

		private static object CreateSelectedTemperatureLabel()
		{
			var label = CreateLabel("88", "88", "56", "20");
			label.SetValue(TemperatureLabel.IsSelectedProperty, true);
			ApplyDisplay(label);
			return label;
		}
	}
}
