using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// 課金ベース週間スケジュールデータクラス
    /// </summary>
    [DataContract]
    public class WeeklyBillingScheduleDto : WeeklyScheduleDtoBase
    {
        /// <summary>
        /// 課金パターンNo取得/設定
        /// </summary>
        [DataMember]
        public int? StartEnd { get; set; }
    }
}
