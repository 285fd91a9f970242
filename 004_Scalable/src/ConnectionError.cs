/*
 * Turns connection failures reported by the notify driver into one recovery sequence: an alert, a
 * logout behind a loading indicator, then navigation back to the login page. The constructor
 * subscribes to the driver's HTTP-error and hub-timeout events, and Dispose removes those
 * handlers, so an instance keeps reacting until it is disposed. Both handlers share the Display
 * flag, which lets only one recovery run at a time. HTTP errors are first filtered by
 * CheckException, while hub timeouts are always handled.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

using Prism.Navigation;

using Scalable.Drivers;
using Scalable.Services;

using AppResources = Scalable.Resx.AppResources;

namespace Scalable
{
    public class ConnectionError : IDisposable
    {
        readonly INavigationService navigationService;
        readonly IFormsDialogService formsDialogService;
        readonly INotifyDriver driver;
        readonly UserAccount account;
        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before any
        /// event handler is attached.
        /// </summary>
        public ConnectionError(INavigationService navigationService, IFormsDialogService formsDialogService, INotifyDriver driver, UserAccount account)
        {
            if (navigationService is null)
                throw new ArgumentNullException(nameof(navigationService));
            if (formsDialogService is null)
                throw new ArgumentNullException(nameof(formsDialogService));
            if (driver is null)
                throw new ArgumentNullException(nameof(driver));
            if (account is null)
                throw new ArgumentNullException(nameof(account));

            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.driver = driver;
            this.account = account;

            // Starting at false lets the first reported failure show its alert.
            Display = false;

            driver.HttpClientError += OnHttpClientError;
            driver.HubConnectionTimeout += OnHubConnectionTimeout;
        }

        public bool Display { get; set; }

        public void Dispose()
        {
            driver.HttpClientError -= OnHttpClientError;
            driver.HubConnectionTimeout -= OnHubConnectionTimeout;
        }

        void OnHttpClientError(Exception exception)
        {
            // Only exceptions that CheckException classes as connection failures go on to the
            // alert.
            if (!CheckException(exception))
                return;

            // While Display is true a recovery is already queued or running, so further failures
            // are dropped until it ends.
            if (Display)
                return;

            Display = true;

            // Intranet accounts get the controller message and all other network areas get the
            // cloud message.
            var message = account.NetworkArea is NetworkArea.Intranet
                ? AppResources.ControllerConnectionError : AppResources.CloudConnectionError;

            // The handler returns as soon as this work is queued; the dialogs, logout and
            // navigation then run in order on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await formsDialogService.DisplayAlertAsync("", message, AppResources.OK);
                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage,
                    async () => await account.Logout());
                // The leading slash gives Prism an absolute URI, which replaces the navigation
                // stack with the login page.
                await navigationService.NavigateAsync("/LoginPage");

                // The flag is cleared only after navigation completes, so failures that arrive
                // during the sequence do not stack a second alert.
                Display = false;
            });
        }

        void OnHubConnectionTimeout()
        {
            if (Display)
                return;

            Display = true;

            var message = account.NetworkArea is NetworkArea.Intranet
                ? AppResources.ControllerConnectionError : AppResources.CloudConnectionError;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await formsDialogService.DisplayAlertAsync("", message, AppResources.OK);
                await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage,
                    async () => await account.Logout());
                await navigationService.NavigateAsync("/LoginPage");

                Display = false;
            });
        }

        /// <summary>
        /// An HttpRequestException is a connection failure when its inner cause is a connect
        /// failure or a socket error, or when its message parses as a status code above 500; a
        /// TaskCanceledException always counts, and any other exception does not.
        /// </summary>
        bool CheckException(Exception exception)
        {
            if (exception is HttpRequestException httpRequestException)
            {
                if (httpRequestException.InnerException is WebException webException)
                    return webException.Status is WebExceptionStatus.ConnectFailure;
                else if (httpRequestException.InnerException is System.Net.Sockets.SocketException)
                    return true;
                else
                {
                    // The message text itself is parsed as a number, so "503" gives true, while
                    // "500" or any non-numeric text (which leaves status at 0) gives false.
                    var message = httpRequestException.Message;
                    var status = 0;
                    Int32.TryParse(message, out status);
                    return 500 < status;
                }
            }
            else if (exception is TaskCanceledException)
                return true;

            return false;
        }
    }
}
