using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// 起動スケジュールデータクラス
    /// </summary>
    [DataContract]
    public class OperatingScheduleDto
    {
        /// <summary>
        /// ID取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public int Id { get; set; }
    }
}
