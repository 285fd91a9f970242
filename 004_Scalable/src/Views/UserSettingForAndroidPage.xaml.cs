/*
 * Code-behind for a XAML-defined Xamarin.Forms page with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserSettingForAndroidPage : ContentPage
	{
		public UserSettingForAndroidPage()
		{
			// Builds the page's controls from its XAML before anything uses them.
			InitializeComponent();
		}
	}
}
