using System;

namespace Scalable.Dtos
{
    /// <summary>
    /// ハンドリングモージュール
    /// ステータスデータクラス
    /// </summary>
    public class HandlingModuleDto
    {
        /// <summary>
        /// 名前取得/設定
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// iotアダプタvdバージョン取得/設定
        /// </summary>
        public string ApiVersion { get; set; }

        /// <summary>
        /// ステータス取得/設定
        /// </summary>
        public int? Status { get; set; }

        /// <summary>
        /// サブステータス取得/設定
        /// </summary>
        public int? SubStatus { get; set; }

        /// <summary>
        /// ラストアップデート日時取得/設定
        /// </summary>
        public DateTime LastUpdatedAt { get; set; }

        /// <summary>
        /// 最終更新時間取得/設定
        /// </summary>
        public string LastUpdatedSince { get; set; }

        /// <summary>
        /// 最終更新からの時間取得/設定
        /// </summary>
        public int? LastUpdatedUnchangedFor { get; set; }
    }
}
