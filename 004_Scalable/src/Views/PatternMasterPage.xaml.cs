/*
 * Builds a master-detail screen from a pattern list page and a pattern view page, both taken from
 * the service locator. The list's back, add and edit callbacks are pointed at the master view
 * model and the tablet handlers of the view page's view model, then the list is initialized and
 * each page is wrapped in navigation.
 */
using CommonServiceLocator;
using Scalable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Scalable.Views
{
    public partial class PatternMasterPage : ExtendedMasterDetailPage
    {
        public PatternMasterPage()
        {
            InitializeComponent();

            PatternListPage patternListPage = ServiceLocator.Current.GetInstance<PatternListPage>();
            PatternViewPage patternViewPage = ServiceLocator.Current.GetInstance<PatternViewPage>();

            // Each binding context must already hold the named view model type, or these casts or
            // the assignments below throw.
            PatternMasterViewModel masterViewModel = (PatternMasterViewModel)BindingContext;
            PatternListViewModel listViewModel = (PatternListViewModel)patternListPage.BindingContext;
            PatternViewViewModel viewModel = (PatternViewViewModel)patternViewPage.BindingContext;
            listViewModel.PerformBack = masterViewModel.PerformBack;
            listViewModel.PerformAdd = viewModel.PerformAddForTablet;
            listViewModel.PerformEdit = viewModel.PerformEditForTablet;

            // Called only after all three callbacks are assigned.
            listViewModel.Initialize();

            Master = new NavigationPage(patternListPage) { Title = patternListPage.Title };
            Detail = new NavigationPage(patternViewPage) { Title = " " };
        }
    }
}
