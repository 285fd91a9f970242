/*
 * Code-behind for a Xamarin.Forms content page whose constructor only loads its XAML layout
 * through InitializeComponent.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;
using Scalable;
using Scalable.Controls;

namespace Scalable.Views
{
	public partial class VentilationPage : Xamarin.Forms.ContentPage
	{
		public VentilationPage()
		{
			InitializeComponent();
		}
	}
}
