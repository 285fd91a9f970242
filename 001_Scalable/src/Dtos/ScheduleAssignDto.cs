using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// スケジュール割当データクラス
    /// </summary>
    [DataContract]
    public class ScheduleAssignDto
    {
        /// <summary>
        /// ID取得/設定
        /// </summary>
        [DataMember]
        [Required]
        public int Id { get; set; }

        /// <summary>
        /// マスタースケジュール（運転スケジュール）ID取得/設定
        /// </summary>
        [DataMember]
        public int? MasterScheduleId { get; set; }

        /// <summary>
        /// マスタースケジュール（運転スケジュール）取得/設定
        /// </summary>
        [DataMember]
        public string MasterScheduleName { get; set; }

        /// <summary>
        /// マスタースケジュール（運転スケジュール）有効/無効取得/設定
        /// </summary>
        [DataMember]
        public bool? MasterScheduleEnable { get; set; }

        /// <summary>
        /// 課金スケジュールID取得/設定
        /// </summary>
        [DataMember]
        public int? BillingScheduleId { get; set; }

        /// <summary>
        /// 課金スケジュール取得/設定
        /// </summary>
        [DataMember]
        public string BillingScheduleName { get; set; }
    }
}
