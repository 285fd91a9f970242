using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;
using Scalable;
using Scalable.Controls;
using Scalable.TeeChartBCG;
using Scalable.Utils;
using Scalable.Utils.Logger;
using Scalable.Utils.UIProcess;
using Scalable.Utils.WarningByThresholds;
using Scalable.Views.Graphs;
using Scalable.Views.Widgets;
using Scalable.Views.Widgets.Types;
using Scalable.ViewModels.Widgets;
using Scalable.ViewModels.Widgets.Types;

namespace Scalable.Views
{
	public partial class VentilationPage : Xamarin.Forms.ContentPage
	{
		public VentilationPage()
		{
			// Loads the XAML; the run/stop value label binds through x:Reference Page, so the
			// page's x:Name must stay.
			InitializeComponent();
		}
	}
}
