/*
 * Parses a discovery reply packet. DiscoveryResult builds one DeviceInterface for the wired block
 * and one for the wireless block, each turned into MAC, IP and netmask strings. It also reads an
 * ASCII model name when the packet carries one. PrimaryAddress picks the wired IP unless that IP
 * is all zeros.
 */
using System;
using System.Linq;
using System.Text;
using Scalable.Services;
using Scalable.Models;

namespace Scalable.Services
{
    /// <summary>
    /// ネットワーク インターフェイス
    /// </summary>
    public class DeviceInterface
    {
        /// <summary>
        /// ネットワーク インターフェイスを生成する。
        /// </summary>
        /// <param name="standard">ネットワーク インターフェイス標準</param>
        /// <param name="source">受信データ</param>
        public DeviceInterface(NetworkStandard standard, byte[] source)
        {
            if (source == null) {
                throw new ArgumentNullException(nameof(source));
            }
            // The packet must hold the header and both interface blocks (33 bytes) even when only
            // one block is read.
            if (source.Length < Constants.WholeLength) {
                throw new FormatException();
            }
            this.Standard = standard;
            switch (standard) {
            case NetworkStandard.Ethernet:
                // Wired block: bytes 5 to 18 of the packet.
                source = source
                    .Skip(Constants.HeaderLength)
                    .Take(Constants.AddressLength)
                    .ToArray();
                break;
            case NetworkStandard.WiFi:
                // Wireless block: bytes 19 to 32. Any other standard leaves source unsliced, so
                // fields are read from the packet's first 14 bytes.
                source = source
                    .Skip(Constants.HeaderLength + Constants.AddressLength)
                    .Take(Constants.AddressLength)
                    .ToArray();
                break;
            }
            // The MAC is joined from the first 6 bytes of the block; the IP and netmask bytes
            // follow it.
            this.PhysicalAddress = source
                .Take(Constants.PhysicalAddressLength)
                .Select(b => b.ToString("x2"))
                .Aggregate((x, y) => $"{x}:{y}");
            this.UnicastAddress = $"{source[6]}.{source[7]}.{source[8]}.{source[9]}";
            this.NetmaskAddress = $"{source[10]}.{source[11]}.{source[12]}.{source[13]}";
        }
        /// <summary>
        /// ネットワーク インターフェイス標準
        /// </summary>
        public NetworkStandard Standard
        {
            get; private set;
        }
        /// <summary>
        /// インターフェイスの物理アドレス
        /// </summary>
        /// <remarks>MACアドレス、AdapterInfo#HardwareAddress</remarks>
        public string PhysicalAddress
        {
            get; private set;
        }
        /// <summary>
        /// インターフェイスの固有アドレス
        /// </summary>
        public string UnicastAddress
        {
            get; private set;
        }
        /// <summary>
        /// インターフェイスのカバー網域を表すアドレス
        /// </summary>
        public string NetmaskAddress
        {
            get; private set;
        }
    }

    /// <summary>
    /// 検出結果
    /// </summary>
    public class DiscoveryResult
    {
        /// <summary>
        /// 検出結果を生成する。
        /// </summary>
        /// <param name="buffer">UDP パケットのバイト列</param>
        public DiscoveryResult(byte[] buffer)
        {
            // Both constructors throw FormatException for packets shorter than 33 bytes.
            this.Ethernet = new DeviceInterface(NetworkStandard.Ethernet, buffer);
            this.WiFi = new DeviceInterface(NetworkStandard.WiFi, buffer);

            // A model name is read only for a packet of exactly 49 bytes (33 + 16); trailing
            // padding is trimmed, otherwise the name stays "".
            if (buffer.Length == Constants.WholeLength + Constants.ModelNameLength) {
                var encoding = Encoding.GetEncoding("ASCII");
                this.ModelName = encoding.GetString(buffer, Constants.WholeLength, Constants.ModelNameLength)
                                         .TrimEnd();
            }
        }

        public string ModelName { get; private set; } = "";

        /// <summary>
        /// イーサネット インターフェイス
        /// </summary>
        public DeviceInterface Ethernet
        {
            get; private set;
        }
        /// <summary>
        /// 無線 LAN インターフェイス
        /// </summary>
        public DeviceInterface WiFi
        {
            get; private set;
        }
        /// <summary>
        /// プライマリアドレスを取得する。
        /// 活性インターフェイスが有線側なら有線側アドレス 無線ならその逆。
        /// </summary>
        public string PrimaryAddress
        {
            get
            {
                return (this.Ethernet.UnicastAddress != "0.0.0.0")
                       ? this.Ethernet.UnicastAddress
                       : this.WiFi.UnicastAddress;
            }
        }
    }
}
