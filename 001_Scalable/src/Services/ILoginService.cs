/*
 * Declares login against a destination or a base URI, each returning an access level or a
 * connection status, plus login information and a machine id lookup.
 */
using System.Threading.Tasks;
using Scalable.Dtos;
using Scalable.Models;

namespace Scalable.Services
{
    public interface ILoginService
    {
        UserAccountDto GetLoginInformation();

        Task<Result<AccessLevel, ConnectionStatus>> Login(NetworkArea area, Destination destination, string username, string password);

        Task<Result<AccessLevel, ConnectionStatus>> AnonymousLogin(string baseUri, string username, string password, string machineId = null);

        Task<string> GetMachineId(Destination destination, string username, string password);
    }
}
