using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// 週間スケジュールデータベース
    /// </summary>
    [DataContract]
    public abstract class WeeklyScheduleDtoBase
    {
        /// <summary>
        /// 稼働曜日取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public int DayOfSchedule { get; set; }

        /// <summary>
        /// スケジュールNo取得/設定
        /// </summary>
        /// <remarks>
        /// タイムスケジュール番号
        /// ※Vector API では、notificationNo を指定します。
        /// ※以後、MasterScheduleSet における、notificationNo と呼称を統一します。
        /// ※IoT API では、全角は 1、半角は 2 のように1 or 2を割り当てます。
        /// </remarks>
        [Required]
        [DataMember(IsRequired = true)]
        [Range(1, 10)]
        public int No { get; set; }

        /// <summary>
        /// 時間取得/設定
        /// </summary>
        [DataMember]
        public TimeSpan Time { get; set; }
    }
}
