/*
 * Declares logout and leave tasks and a synchronous login status reset.
 */
using System.Threading.Tasks;

namespace Scalable.Services
{
    public interface ILogoutService
    {
        Task Logout();
        Task Leave();
        void ResetLoginStatus();
    }
}
