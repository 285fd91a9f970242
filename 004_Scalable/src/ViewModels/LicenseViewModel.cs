using System.IO;
using CommonServiceLocator;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    /// <summary>
    /// The open-source licences: the local License.html, with links opened as on the EULA page.
    /// </summary>
    public class LicenseViewModel : EulaViewModel
    {
        public LicenseViewModel(INavigationService navigationService) : base(navigationService)
        {
            LicenseSource = new UrlWebViewSource
            {
                Url = Path.Combine(ServiceLocator.Current.GetInstance<IDependencyService>().Get<IBaseUri>().Get(), "License.html")
            };
        }
    }
}
