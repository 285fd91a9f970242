/*
 * Xamarin.Forms page whose content is built only from its XAML markup.
 */
namespace Scalable.Views {
	public partial class VersionPage : global::Xamarin.Forms.ContentPage {
		public VersionPage ()
		{
			// Loads the XAML-declared layout; must run before using its elements.
			InitializeComponent ();
		}
	}
}
