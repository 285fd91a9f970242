/*
 * Asynchronously requests an AccessToken for an address and credentials; the machine id is
 * optional and isAnonymous defaults to false.
 */
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    /// <summary>認証客</summary>
    public interface IAuthenticationClient
    {
        Task<Result<AccessToken, ConnectionStatus>> GetTokenAsync(
            string address,
            string username,
            string password,
            string machineId = null,
            bool isAnonymous = false);
    }
}
