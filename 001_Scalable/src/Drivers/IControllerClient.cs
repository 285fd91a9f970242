using System;

namespace Scalable.Drivers
{
    /// <summary>
    /// コントローラと通信を行うインターフェース。
    /// </summary>
    public interface IControllerClient
    {
        /// <summary>Addressを設定/取得する</summary>
        string Address { set; get; }

        /// <summary>Tokenを設定/取得する</summary>
        AccessToken Token { set; get; }

        /// <summary>DeviceIdを設定/取得する</summary>
        string DeviceId { set; get; }

        /// <summary>Secureを設定/取得する</summary>
        bool IsSecure { set; get; }

        /// <summary>Versionを設定/取得する</summary>
        string Version { get; set; }

        /// <summary>Buildingを設定/取得する</summary>
        string Building { get; set; }
    }
}
