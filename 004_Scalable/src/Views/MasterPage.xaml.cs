/*
 * Builds the master-detail shell by resolving the zone and operation pages from the service
 * locator and wrapping each in its own navigation page.
 */
using CommonServiceLocator;
using Scalable.ViewModels;
using Xamarin.Forms;

namespace Scalable.Views
{
  public partial class MasterPage : ExtendedMasterDetailPage
  {
    public MasterPage()
    {
      InitializeComponent();

      var zonePage = ServiceLocator.Current.GetInstance<ZonePage>();
      var operationalPage = ServiceLocator.Current.GetInstance<OperationPage>();
      var masterViewModel = (MasterViewModel)BindingContext;
      var zoneViewModel = (ZoneViewModel)zonePage.BindingContext;

      // Xamarin.Forms requires the Master page to have a title, so the zone page's title is copied
      // onto it.
      Master = new NavigationPage(zonePage) { Title = zonePage.Title };
      Detail = new NavigationPage(operationalPage) { Title = " " }; // SPACE IS NECESSARY!
    }
  }
}
