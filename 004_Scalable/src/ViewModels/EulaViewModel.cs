/*
 * Shows the end user license agreement in a WebView and keeps external links out of it. The page
 * is loaded from EULA.html under the base URI supplied by the platform's IBaseUri service, which
 * is resolved through the service locator. Links whose URL starts with http are opened outside the
 * app.
 */
using CommonServiceLocator;
using Prism.Services;
using Reactive.Bindings;
using System;
using System.IO;
using Xamarin.Forms;
using Prism.Navigation;

namespace Scalable.ViewModels
{
    public class EulaViewModel : ViewModelBase
    {
        private INavigationService navigationService;
        private UrlWebViewSource licenseSource;

        public EulaViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;
            LicenseSource = new UrlWebViewSource
            {
                Url = Path.Combine(ServiceLocator.Current.GetInstance<IDependencyService>().Get<IBaseUri>().Get(), "EULA.html")
            };
            // URLs that do not match the prefix are left uncancelled and load inside the WebView;
            // new Uri throws on a malformed address.
            PerformLink = new ReactiveCommand<WebNavigatingEventArgs>();
            PerformLink.Subscribe(e =>
            {
                // https:などhttpから始まるURLの場合は別アプリで開く
                if (e.Url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    var uri = new Uri(e.Url);
                    // Handed to the launcher without waiting, so the navigating handler sets Cancel at once.
                    Device.OpenUri(uri);
                    e.Cancel = true;
                }
            });
        }

        public UrlWebViewSource LicenseSource
        {
            get => licenseSource;
            set => SetProperty(ref licenseSource, value);
        }

        public ReactiveCommand<WebNavigatingEventArgs> PerformLink { get; private set; }
    }
}
