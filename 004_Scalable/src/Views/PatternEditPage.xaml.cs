/*
 * Code-behind for a Xamarin.Forms page whose content is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Scalable.Controls;

namespace Scalable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatternEditPage : ContentPage
	{
		public PatternEditPage()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
