/*
 * Declares a hub connection client: address, token, device id and security flag, typed
 * subscriptions by hub and event name, and connection lifecycle tasks.
 */
using System;
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public interface IHubClient
    {
        string Address { get; set; }
        AccessToken Token { get; set; }
        string DeviceId { get; set; }
        bool IsSecure { get; set; }

        void Subscribe<T>(string hubName, string eventName, Action<T> onData);

        Task Connect();
        Task Disconnect();
        Task Sleep();
        Task Resume();
    }
}
