/*
 * Exposes client and server version text and an update-available flag. It also passes calls for
 * the building name, the update check, updating and rebooting to an ISoftwareService. Load must
 * run before the version properties hold values. UpdateAvailable starts false and changes only
 * when CheckUpdating completes.
 */
using System.Threading.Tasks;
using Scalable.Services;

namespace Scalable.Models
{
    public class Software : NotificationObject
    {
        private readonly ISoftwareService softwareService;

        private string clientVersion;
        private string serverVersion;
        private bool updateAvailable;

        public Software(ISoftwareService softwareService)
        {
            this.softwareService = softwareService;
            this.updateAvailable = false;
        }

        public string ClientVersion
        {
            get => this.clientVersion;
            private set
            {
                if (this.clientVersion != value)
                {
                    this.clientVersion = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public string ServerVersion
        {
            get => this.serverVersion;
            private set
            {
                if (this.serverVersion != value)
                {
                    this.serverVersion = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public bool UpdateAvailable
        {
            get => this.updateAvailable;
            private set
            {
                if (this.updateAvailable != value)
                {
                    this.updateAvailable = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        public Task Load()
        {
            // Both service calls run synchronously, and the method returns an already completed
            // task, so callers can await it like the other methods.
            this.ClientVersion = this.softwareService.GetClientVersion();
            this.ServerVersion = this.softwareService.GetServerVersion();

            return Task.FromResult(0);
        }

        public string GetBuilding()
        {
            var name = this.softwareService.GetBuilding();
            // A null or empty name becomes a single space rather than an empty string.
            return (string.IsNullOrEmpty(name) ? " " : name);
        }

        public async Task CheckUpdating()
        {
            // The awaited result replaces the flag, raising a change only when the value differs.
            this.UpdateAvailable = await this.softwareService.CheckUpdating();
        }

        public async Task<bool> Update()
        {
            // Update and Reboot return the service's result unchanged and set no property.
            return await this.softwareService.Update();
        }

        public async Task<bool> Reboot()
        {
            return await this.softwareService.Reboot();
        }
    }
}
