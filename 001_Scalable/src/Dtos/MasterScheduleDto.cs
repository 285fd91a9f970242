/*
 * Master schedule data contract: a required id and a non-empty name, an explanation, and sequences
 * of weekly and monthly entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// マスタールールデータクラス
    /// </summary>
    [DataContract]
    public class MasterScheduleDto
    {
        /// <summary>
        /// ID取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public int Id { get; set; }

        /// <summary>
        /// 名前取得/設定
        /// </summary>
        [DataMember]
        [Required(AllowEmptyStrings = false)]
        public string Name { get; set; }

        /// <summary>
        /// 説明文取得/設定
        /// </summary>
        [DataMember]
        public string Explanation { get; set; }

        /// <summary>
        /// 週ごと列挙型取得/設定
        /// </summary>
        [DataMember]
        public IEnumerable<WeeklyMasterScheduleDto> Weeklies { get; set; }

        /// <summary>
        /// 月ごと列挙型取得/設定
        /// </summary>
        [DataMember]
        public IEnumerable<MonthlyScheduleDto> Monthlies { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterScheduleDto()
        {
            // Both sequences start empty so a newly constructed schedule can be enumerated without
            // a null check. A later null assignment, or a serializer that skips constructors,
            // still leaves them null.
            Weeklies = Enumerable.Empty<WeeklyMasterScheduleDto>();
            Monthlies = Enumerable.Empty<MonthlyScheduleDto>();
        }
    }
}
