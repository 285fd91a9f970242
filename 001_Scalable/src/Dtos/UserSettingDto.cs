using Scalable;

namespace Scalable.Dtos
{
    /// <summary>
    /// ユーザー設定データクラス
    /// </summary>
    public class UserSettingDto
    {
        /// <summary>
        /// テンプレチャーディスプレイ取得/設定
        /// </summary>
        public TemperatureDisplay TemperatureDisplay { get; set; }

        /// <summary>
        /// インターネットアドレス取得/設定
        /// </summary>
        public string InternetAddress { get; set; }

        /// <summary>
        /// プライバシーコンセント取得/設定
        /// </summary>
        public bool PrivacyConsent { get; set; }

        /// <summary>
        /// プライバシーコンセントのリビジョンバージョン取得/設定
        /// </summary>
        public string PrivacyConsentRevision { get; set; }
    }
}
