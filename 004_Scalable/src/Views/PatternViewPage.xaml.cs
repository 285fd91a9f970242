/*
 * Xamarin.Forms page code-behind whose constructor only builds its XAML-declared layout.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Scalable.Views {
	public partial class PatternViewPage : ContentPage {
		public PatternViewPage () {
			// Without this call, the XAML-declared controls are never created.
			InitializeComponent ();
		}
	}
}
