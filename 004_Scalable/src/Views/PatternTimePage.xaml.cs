/*
 * Page code-behind that only builds its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatternTimePage : ContentPage
	{
		public PatternTimePage()
		{
			// Without this call the XAML-declared controls never exist.
			InitializeComponent();
		}
	}
}
