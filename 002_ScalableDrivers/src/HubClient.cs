/*
 * Wraps a SignalR HubConnection so callers can subscribe to hub events, and watches the link with
 * a watchdog timer. The first Subscribe opens the connection: it builds the URL, adds auth
 * headers, wires the connection events and starts the timer. Address, Token, DeviceId and IsSecure
 * must therefore be set before it, and Subscribe must come before Connect. Connect starts the
 * connection once, and Sleep and Resume stop and restart it while keeping the proxies. Disconnect
 * clears the proxies and disposes the connection. Each received message resets the watchdog, a
 * closed connection is restarted after 500 ms unless logged out or asleep, and the timer's Reload
 * asks the "AcUnits" hub to refresh.
 */
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Scalable.Logs;
using Scalable.Utilities;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public class HubClient : IHubClient
    {
        private HubConnection connection;
        private readonly ConcurrentDictionary<string, IHubProxy> hubs;
        private readonly IWatchdogTimer timer;
        private readonly Action reload;
        /// <summary>
        /// Set by Connect and cleared by Disconnect; Sleep, Resume and the reconnect in OnClosed do
        /// nothing while it is false.
        /// </summary>
        private bool logined;
        /// <summary>
        /// True between Sleep and Resume, so the Closed event raised by a deliberate stop does not
        /// trigger a reconnect.
        /// </summary>
        private bool sleeped;

        public HubClient()
        {
            hubs = new ConcurrentDictionary<string, IHubProxy>();
            timer = new WatchdogTimer();
            // Kept in a field so the very same delegate instance can be detached from timer.Reload
            // in Close.
            reload = async () => await RefreshAsync();
        }

        public string Address { get; set; }
        public AccessToken Token { get; set; }
        public string DeviceId { get; set; }
        public bool IsSecure { get; set; }

        public event Action Timeout;

        public event Action Reload;

        public void Subscribe<T>(string hubName, string eventName, Action<T> onData)
        {
            if (connection == null)
            {
                Open();
            }

            // One proxy is kept per hub name, so repeated calls for the same hub add further
            // handlers to the same proxy.
            hubs.GetOrAdd(hubName, key => // 見つからないか、無い場合作成する
            {
                return connection.CreateHubProxy(key);
            }).On(eventName, onData);
        }

        public async Task Connect()
        {
            if (!logined)
            {
                logined = true;

                // StartAsync logs start failures itself, so logined stays true even if the
                // connection did not start.
                await StartAsync();
            }
        }

        public async Task Disconnect()
        {
            if (logined)
            {
                logined = false;
                // With the proxies gone, later Subscribe calls create new ones on the new
                // connection that Open builds.
                hubs.Clear();

                await StopAsync();
                Close();
            }
        }

        public async Task Sleep()
        {
            if (logined)
            {
                sleeped = true;

                // The proxies stay in place, so Resume restarts with the same subscriptions.
                await StopAsync();
            }
        }

        public async Task Resume()
        {
            if (logined)
            {
                sleeped = false;

                await StartAsync();
                // After restarting, the "AcUnits" hub is asked to refresh, since events may have
                // been missed while asleep.
                await RefreshAsync();
            }
        }

        private void OnReconnecting()
        {
            Log.Trace("SignalR: Reconnecting");
        }

        private void OnReconnected()
        {
            Log.Trace("SignalR: Reconnected");
        }

        private async Task OnClosed()
        {
            /// ログイン済み かつ スリープ中でない場合、再接続を試みます
            if (logined && !sleeped)
            {
                // Waits 500 ms before restarting after a close.
                await Task.Delay(500);
                await StartAsync();
            }
        }

        private void OnError(Exception exception)
        {
            Log.Trace(exception);
        }

        private void OnReceived(string message)
        {
            timer.Reset();
        }

        private void OnStateChanged(StateChange s)
        {
            Log.Trace(string.Format("SignalR: {0} {1} => {2}", connection.Url, s.OldState, s.NewState));
        }

        private void Open()
        {
            try
            {
                var address = "";

                if (UrlUtility.HasScheme(Address))
                {
                    address += Address + "/signalr";
                }
                else
                {
                    address += (IsSecure ? "https" : "http") + "://" + Address + "/signalr";
                }

                connection = new HubConnection(address);
                // Sends the token as scheme, a space, then key, e.g. "Bearer abc"; a null Token
                // throws and is only logged by the catch below.
                connection.Headers.Add("Authorization", Token.Scheme + " " + Token.Key);
                connection.Headers.Add("x-machine-id", DeviceId);
                connection.EnsureReconnecting();
                connection.Reconnecting += () => OnReconnecting();
                connection.Reconnected += () => OnReconnected();
                connection.Closed += async () => await OnClosed();
                connection.Error += x => OnError(x);
                connection.Received += x => OnReceived(x);
                connection.StateChanged += s => OnStateChanged(s);

                // Adds the handlers subscribed to Timeout at this moment; handlers added to
                // Timeout after Open are not forwarded to the timer.
                timer.Timeout += Timeout;
                timer.Reload += reload;
                timer.Start();
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        private void Close()
        {
            try
            {
                connection.Reconnecting -= () => OnReconnecting();
                connection.Reconnected -= () => OnReconnected();
                connection.Closed -= async () => await OnClosed();
                connection.Error -= x => OnError(x);
                connection.Received -= x => OnReceived(x);
                connection.StateChanged -= s => OnStateChanged(s);
                // Setting the field to null makes the next Subscribe open a fresh connection.
                connection.Dispose();
                connection = null;

                timer.Timeout -= Timeout;
                // Detaching works here because reload is the same instance that Open attached.
                timer.Reload -= reload;
                timer.Stop();
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        private async Task StartAsync()
        {
            try
            {
                await connection.Start();

                // The watchdog resumes only after Start succeeds; a failed start leaves it
                // suspended.
                timer.Resume();
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }

        private Task StopAsync()
        {
            try
            {
                // Stop runs synchronously, so the method hands back an already completed task.
                connection.Stop();
                timer.Suspend();
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }

            return Task.FromResult(0);
        }

        private async Task RefreshAsync()
        {
            try
            {
                IHubProxy proxy = null;
                // Only the hub named "AcUnits" is refreshed; if nothing has subscribed to it, the
                // call does nothing.
                if (hubs.TryGetValue("AcUnits", out proxy))
                {
                    await proxy.Invoke("refresh");
                }
            }
            catch (Exception exception)
            {
                Log.Trace(exception);
            }
        }
    }
}
