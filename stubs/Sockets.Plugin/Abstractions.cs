// Stand-in for Sockets.Plugin.Abstractions: the event arguments of a received datagram and the
// exception the socket classes throw in place of System.Net.Sockets.SocketException.
using System;

namespace Sockets.Plugin.Abstractions
{
    public class UdpSocketMessageReceivedEventArgs : EventArgs
    {
        public UdpSocketMessageReceivedEventArgs(string remoteAddress, string remotePort, byte[] byteData)
        {
            this.RemoteAddress = remoteAddress;
            this.RemotePort = remotePort;
            this.ByteData = byteData;
        }

        public string RemoteAddress { get; }

        public string RemotePort { get; }

        public byte[] ByteData { get; }
    }

    public class SocketException : Exception
    {
        public SocketException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
