using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// 月ごとデータクラス
    /// </summary>
    [DataContract]
    public class MonthlyScheduleDto
    {
        /// <summary>
        /// 日付取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public DateTime Date { get; set; }

        /// <summary>
        /// 稼動スケジュールの曜日取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public int DayOfSchedule { get; set; }
    }
}
