// The stand-in for the central controller: answers the discovery request (FF 10 48 02 00) on UDP
// with the 49-byte reply the app's IntranetDetectionService reads: FF 10 48 12, a non-zero byte,
// an Ethernet block (MAC, IPv4 address, netmask), a Wi-Fi block and the model name.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Controller
{
    public class Discovery : IDisposable
    {
        const string ModelName = "BMS-IWF0320";
        readonly UdpClient udp = new(AddressFamily.InterNetwork);
        readonly byte[] reply = new byte[49];

        public Discovery(IPAddress address, int port)
        {
            // The app listens for the reply on the port it sends to, so both bind it.
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(address, port));
            Port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;

            new byte[] { 0xff, 0x10, 0x48, 0x12, 0x01 }.CopyTo(reply, 0);
            new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 }.CopyTo(reply, 5);
            address.GetAddressBytes().CopyTo(reply, 11);
            new byte[] { 255, 0, 0, 0 }.CopyTo(reply, 15);
            Encoding.ASCII.GetBytes(ModelName.PadRight(16)).CopyTo(reply, 33);
            _ = Answer();
        }

        public int Port { get; }

        async Task Answer()
        {
            while (true)
            {
                try
                {
                    var request = await udp.ReceiveAsync();
                    if (request.Buffer.AsSpan().SequenceEqual(new byte[] { 0xff, 0x10, 0x48, 0x02, 0x00 }))
                    {
                        await udp.SendAsync(reply, reply.Length, request.RemoteEndPoint);
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        public void Dispose() => udp.Dispose();
    }
}
