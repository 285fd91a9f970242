// Stand-in for Sockets.Plugin's UdpSocketMulticastClient: joins a UDP multicast group, sends to it
// and raises MessageReceived for each datagram, handing on to System.Net.Sockets.UdpClient. The
// port is bound with address reuse, so that another socket on this machine can bind it as well.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sockets.Plugin.Abstractions;

namespace Sockets.Plugin
{
    public class UdpSocketMulticastClient : IDisposable
    {
        private UdpClient client;
        private IPEndPoint group;

        public event EventHandler<UdpSocketMessageReceivedEventArgs> MessageReceived;

        public Task JoinMulticastGroupAsync(string multicastAddress, int port)
        {
            try
            {
                this.client = new UdpClient(AddressFamily.InterNetwork) { ExclusiveAddressUse = false };
                this.client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                this.client.Client.Bind(new IPEndPoint(IPAddress.Any, port));
                this.group = new IPEndPoint(IPAddress.Parse(multicastAddress), port);
                // A unicast address (a controller on this machine) is sent to without joining.
                if (this.group.Address.IsIPv6Multicast || (this.group.Address.GetAddressBytes()[0] & 0xF0) == 0xE0)
                {
                    this.client.JoinMulticastGroup(this.group.Address);
                }
            }
            catch (System.Net.Sockets.SocketException e)
            {
                return Task.FromException(new Abstractions.SocketException(e));
            }
            _ = this.Receive(this.client);
            return Task.CompletedTask;
        }

        public async Task SendMulticastAsync(byte[] data, int length)
        {
            try
            {
                await this.client.SendAsync(data, length, this.group).ConfigureAwait(false);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                throw new Abstractions.SocketException(e);
            }
        }

        public void Dispose()
        {
            this.client?.Dispose();
        }

        private async Task Receive(UdpClient udp)
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is ObjectDisposedException || e is System.Net.Sockets.SocketException)
                {
                    // Dispose closes the socket, which ends the pending receive.
                    return;
                }
                this.MessageReceived?.Invoke(this, new UdpSocketMessageReceivedEventArgs(
                    received.RemoteEndPoint.Address.ToString(), received.RemoteEndPoint.Port.ToString(), received.Buffer));
            }
        }
    }
}
