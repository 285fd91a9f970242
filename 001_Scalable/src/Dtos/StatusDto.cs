using System.Collections.Generic;

namespace Scalable.Dtos
{
    /// <summary>
    /// ステータスデータクラス
    /// </summary>
    public class StatusDto
    {
        /// <summary>
        /// バージョン取得/設定
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 準備完了取得/設定
        /// </summary>
        public bool Ready { get; set; }

        /// <summary>
        /// エラーコード取得/設定
        /// </summary>
        public int? ErrorCode { get; set; }

        /// <summary>
        /// ハンドリングモージュールのステータスの列挙型取得/設定
        /// </summary>
        public IEnumerable<HandlingModuleDto> HandlingModules { get; set; }
    }
}
