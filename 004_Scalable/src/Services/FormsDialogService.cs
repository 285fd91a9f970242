/*
 * Presents dialogs for view models by forwarding alerts and action sheets to the injected Prism
 * page dialog service, and busy indicators to an indicator service fetched through the service
 * locator's dependency service. The indicator service is resolved on the first indicator call and
 * cached in a field, so Show, Dismiss and both DisplayIndicatorAsync overloads share one instance.
 * Show leaves the indicator up until a later Dismiss, while DisplayIndicatorAsync hands over a
 * method to run under it.
 */
using CommonServiceLocator;
using Prism.Services;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Threading.Tasks;

namespace Scalable.Services
{
	public class FormsDialogService : IFormsDialogService, IPageDialogService
	{
        private IPageDialogService pageDialogService;
        /// <summary>
        /// Null until the first indicator call; each indicator method resolves it with the same
        /// null-coalescing assignment, so any of them may be called first.
        /// </summary>
        private IIndicatorDialogService indicatorDialogService;

        public FormsDialogService(IPageDialogService pageDialogService)
        {
            this.pageDialogService = pageDialogService;
        }

        public void Dismiss()
        {
            indicatorDialogService = indicatorDialogService ?? ServiceLocator.Current.GetInstance<IDependencyService>().Get<IIndicatorDialogService>();
            indicatorDialogService.Dismiss();
        }

        public Task DisplayActionSheetAsync(string title, params Prism.Services.IActionSheetButton[] buttons)
            => pageDialogService.DisplayActionSheetAsync(title, buttons);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => pageDialogService.DisplayActionSheetAsync(title, cancelButton, destroyButton, otherButtons);

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => pageDialogService.DisplayAlertAsync(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => pageDialogService.DisplayAlertAsync(title, message, acceptButton, cancelButton);

        /// <summary>
        /// Passes the message and method to the indicator service and returns that service's task
        /// unchanged, so awaiting it awaits the indicator's handling of the method.
        /// </summary>
        public Task DisplayIndicatorAsync(string message, Func<Task> method)
        {
            indicatorDialogService = indicatorDialogService ?? ServiceLocator.Current.GetInstance<IDependencyService>().Get<IIndicatorDialogService>();
            return indicatorDialogService.DisplayAsync(message, method);
        }

        public Task<T> DisplayIndicatorAsync<T>(string message, Func<Task<T>> method)
        {
            indicatorDialogService = indicatorDialogService ?? ServiceLocator.Current.GetInstance<IDependencyService>().Get<IIndicatorDialogService>();
            return indicatorDialogService.DisplayAsync(message, method);
        }

        public void Show(string message)
        {
            indicatorDialogService = indicatorDialogService ?? ServiceLocator.Current.GetInstance<IDependencyService>().Get<IIndicatorDialogService>();
            indicatorDialogService.Show(message);
        }
	}
}
