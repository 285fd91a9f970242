/*
 * Xamarin.Forms page whose content comes entirely from its XAML markup.
 */
namespace Scalable.Views {
	public partial class VentilationModePage : Xamarin.Forms.ContentPage {
		public VentilationModePage ()
		{
			// Builds the XAML-declared controls; without it the page renders empty.
			InitializeComponent ();
		}
	}
}
