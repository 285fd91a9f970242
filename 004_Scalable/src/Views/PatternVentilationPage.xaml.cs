/*
 * Xamarin.Forms page whose content comes entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
	public partial class PatternVentilationPage : ContentPage
	{
		public PatternVentilationPage()
		{
			// Builds the XAML-declared elements; named controls are unset before this runs.
			InitializeComponent();
		}
	}
}
