using System.Threading.Tasks;

namespace Scalable.Services
{
    /// <summary>
    /// Declares version and building queries, and update check, update and reboot tasks that each
    /// report a bool.
    /// </summary>
    public interface ISoftwareService
    {
        string GetClientVersion();

        string GetServerVersion();

        string GetBuilding();

        Task<bool> CheckUpdating();

        Task<bool> Update();

        Task<bool> Reboot();
    }
}
