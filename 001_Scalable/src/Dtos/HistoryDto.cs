using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// ヒストリデータクラス
    /// </summary>
    [DataContract]
    public class HistoryDto
    {
        /// <summary>
        /// No取得/設定
        /// </summary>
        [Required]
        [DataMember]
        public int No { get; set; }

        /// <summary>
        /// ID取得/設定
        /// </summary>
        [Required]
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// エラー発生日時取得/設定
        /// </summary>
        [DataMember]
        public DateTime? Date { get; set; }

        /// <summary>
        /// エラーコード取得/設定
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 表示用エラーコード取得/設定
        /// </summary>
        [DataMember]
        public string DisplayCode { get; set; }

        /// <summary>
        /// 詳細取得/設定
        /// </summary>
        [DataMember]
        public string Detail { get; set; }
    }
}
