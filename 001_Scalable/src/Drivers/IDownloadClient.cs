using System.Threading.Tasks;

namespace Scalable.Drivers
{
    /// <summary>Downloadに使うClient用のインターフェース。</summary>
    public interface IDownloadClient
    {
        /// <summary>Addressを設定/取得する</summary>
        string Address { set; get; }

        /// <summary>Tokenを設定/取得する</summary>
        AccessToken Token { set; get; }

        /// <summary>DeviceIdを設定/取得する</summary>
        string DeviceId { set; get; }

        /// <summary>Timeoutを設定/取得する</summary>
        double Timeout { set; get; }

        /// <summary>Secureを取得/設定する</summary>
        bool IsSecure { set; get; }

        /// <summary>ファイル情報を取得する</summary>
        Task<UpdateFileInfo> GetUpdateInfo();

        /// <summary>ファイルを取得する</summary>
        Task<byte[]> GetUpdateFile();
    }
}
