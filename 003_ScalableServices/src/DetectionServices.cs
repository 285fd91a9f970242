/*
 * Two ways to list reachable devices as Destination arrays. The intranet way sends one multicast
 * request, gathers replies for ten seconds and keeps the addresses of replies that come from the
 * target model. The internet way gets a token, stores address and token on the shared controller
 * client, then asks the REST API for the user's devices. Each returns a failing Result carrying a
 * ConnectionStatus when the network or login step fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Scalable.Drivers;
using Scalable.Dtos;
using Scalable.Models;
using Sockets.Plugin;
using Sockets.Plugin.Abstractions;

namespace Scalable.Services
{
    /// <summary>
    /// 社内ネットワークの検出サービス
    /// </summary>
    public class IntranetDetectionService : IDetectionService
    {
        /// <summary>
        /// Replies whose model name differs from this exact string are ignored.
        /// </summary>
        private readonly string DetectingTarget = "BMS-IWF0320";

        /// <summary>Where the discovery request is sent; the start may point it at another address.</summary>
        public static string DiscoveryGroup { get; set; } = "224.0.0.1";

        public static int DiscoveryPort { get; set; } = 31048;

        public async Task<Result<Destination[], ConnectionStatus>> GetAddresses(string username, string password)
        {
            var port = DiscoveryPort;
            var group = DiscoveryGroup;
            // Filled from the MessageReceived handler while the delay below runs.
            var results = new List<string>();
            using (var receiver = new UdpSocketMulticastClient()) {
                try {
                    receiver.MessageReceived += (object sender, UdpSocketMessageReceivedEventArgs args) =>
                    {
                        var detected = Detect(args.ByteData);
                        // Empty results mean a rejected packet; duplicates from repeated replies
                        // are skipped.
                        if (!string.IsNullOrWhiteSpace(detected) && !results.Contains(detected)) {
                            results.Add(detected);
                        }
                    };
                    // Joined before sending, so replies that arrive straight after the request are
                    // not lost.
                    await receiver.JoinMulticastGroupAsync(group, port);
                    // ポートの指定が必須
                    var request = new byte[] { 0xff, 0x10, 72, 2, 0};
                    await receiver.SendMulticastAsync(request, request.Length);

                    // Every reply arriving within this fixed ten-second window is collected, and
                    // none after it.
                    await Task.Delay(10000);
                } catch (Sockets.Plugin.Abstractions.SocketException) {
                    // Waits half a second, then reports ConnectionStatus.None with no addresses.
                    await Task.Delay(500);
                    return Result.NewFail<Destination[], ConnectionStatus>(ConnectionStatus.None);
                }
            };
            results.Sort();
            return Result.NewPass<Destination[], ConnectionStatus>(results.Select(uri => new Destination(uri)).ToArray());
        }

        /// <summary>
        /// Returns an address or "" for a packet to skip. The first four bytes must match fixed
        /// values and the type byte must be non-zero. The model name is empty unless the packet is
        /// exactly 49 bytes long.
        /// </summary>
        private string Detect(byte[] source)
        {
            if (source.Length < Constants.HeaderLength) return "";
            if (source[0] != 0xff) return "";
            if (source[1] != 0x10) return "";
            if (source[2] != 0x48) return "";
            if (source[3] != 0x12) return "";

            var source_type = source[4];
            if (source_type == 0x00) return "";

            var result = new DiscoveryResult(source);
            if (result.ModelName != this.DetectingTarget) return "";
            return result.PrimaryAddress;
        }
    }

    /// <summary>
    /// 社外ネットワークの検出サービス
    /// </summary>
    public class InternetDetectionService : IDetectionService
    {
        private readonly IControllerClient controller;
        private readonly IAuthenticationClient auth;
        private readonly IRestClient rest;
        private readonly string address;
        public InternetDetectionService(IControllerClient controller, IAuthenticationClient auth, IRestClient rest, string address)
        {
            this.controller = controller;
            this.auth = auth;
            this.rest = rest;
            this.address = address;
        }
        public async Task<Result<Destination[], ConnectionStatus>> GetAddresses(string username, string password)
        {
            // The returned token is also copied onto the shared controller client below, for later
            // calls.
            var tokenResult = await auth.GetTokenAsync(this.address, username, password, null, false);
            return await tokenResult.Match<Task<Result<Destination[], ConnectionStatus>>>(
                async token =>
                {
                    this.controller.Address = this.address;
                    this.controller.Token = token;

                    var devices = await rest.GetAsync<IEnumerable<OwnDeviceDto>>("owndevices/" + token.UserId);
                    // Distinct uses Destination's own equality; a missing device list still
                    // passes, as an empty array.
                    var res = devices.Match(
                        ds => ds.Select(d => new Destination(d.MachineName, d.MachineId, d.RegionBaseUri)).Distinct().OrderBy(d => d.MachineName),
                        () => Enumerable.Empty<Destination>()
                    );
                    return await Task.FromResult(Result.NewPass<Destination[], ConnectionStatus>(res.ToArray()));
                },
                result => Task.FromResult(Result.NewFail<Destination[], ConnectionStatus>(result))
            );
        }
    }
}
