/*
 * Chooses how device addresses are found for a network area. Intranet gets a multicast scan that
 * needs no dependencies. Internet gets a login-based lookup that uses the shared clients and the
 * configured internet address. Any other area value ends in an ArgumentException.
 */
using System;
using Scalable.Drivers;
using Scalable.Models;

namespace Scalable.Services
{
    /// <summary>
    /// 検出サービス作成ファクトリ
    /// </summary>
    public class DetectionServiceFactory
    {
        private IControllerClient controller;
        private IAuthenticationClient auth;
        private IRestClient rest;
        private UserSetting userSetting;
        public DetectionServiceFactory(IControllerClient controller, IAuthenticationClient auth, IRestClient rest, UserSetting userSetting)
        {
            this.controller = controller;
            this.auth = auth;
            this.rest = rest;
            this.userSetting = userSetting;
        }

        public IDetectionService Create(NetworkArea area)
        {
            switch (area) {
                case NetworkArea.Intranet:
                    return new IntranetDetectionService();
                case NetworkArea.Internet:
                    // InternetAddress is read when Create runs, not when the factory is built.
                    return new InternetDetectionService(this.controller, this.auth, this.rest, this.userSetting.InternetAddress);
                default:
                    break;
            }
            throw new ArgumentException($"対応しないネットワークエリア {area} が指定されました。");
        }
    }
}
