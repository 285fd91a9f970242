/*
 * Declares two busy-indicator contracts: one extends Prism's page dialog service and one stands
 * alone. Each displays a message while an awaited delegate runs, in overloads with and without a
 * result, and also offers separate show and dismiss calls.
 */
using Scalable.Services;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using IPageDialogService = Prism.Services.IPageDialogService;

namespace Scalable.Services
{
	public interface IFormsDialogService : IPageDialogService
	{
		Task DisplayIndicatorAsync(string message, Func<Task> method);

		Task<T> DisplayIndicatorAsync<T>(string message, Func<Task<T>> method);

		void Show(string message);

		void Dismiss();
	}

	public interface IIndicatorDialogService
	{
		Task DisplayAsync(string message, Func<Task> method);

		Task<T> DisplayAsync<T>(string message, Func<Task<T>> method);

		void Show(string message);

		void Dismiss();
	}
}
