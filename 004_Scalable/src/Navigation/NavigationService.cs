/*
 * Extends Prism's navigation contract with two extra navigation calls, a done path and a cancel
 * path, which take the same optional parameters, modal choice and animation flag, and defines a
 * reason value with none, done and cancel members.
 */
using Scalable.Navigation;
using Prism;
using Prism.Events;
using Prism.Navigation;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace Scalable.Navigation
{
    public interface IFormsNavigationService : INavigationService
	{
		Task<INavigationResult> DoneAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
		Task<INavigationResult> CancelAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
	}

	public enum NavigationReason
	{
		None,
		Done,
		Cancel
	}
}
