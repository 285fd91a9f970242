/*
 * Returns destinations for a username and password, or a ConnectionStatus on failure.
 */
using System.Threading.Tasks;
using Scalable.Models;

namespace Scalable.Services
{
    public interface IDetectionService
    {
        Task<Result<Destination[], ConnectionStatus>> GetAddresses(string username, string password);
    }
}
