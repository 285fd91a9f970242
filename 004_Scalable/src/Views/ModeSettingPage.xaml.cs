/*
 * Xamarin.Forms page whose layout comes from its precompiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModeSettingPage : ContentPage
	{
		public ModeSettingPage ()
		{
			// Builds the XAML-defined controls; named elements stay unset until then.
			InitializeComponent ();
		}
	}
}
