/*
 * Code-behind whose constructor only loads the page's XAML layout.
 */
using Xamarin.Forms;

namespace Scalable.Views
{
	public partial class ClockPage : ContentPage
	{
		public ClockPage()
		{
			// Builds the elements declared in the page's XAML.
			InitializeComponent();
		}
	}
}
