using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// アウトオプションデータクラス
    /// </summary>
    [DataContract]
    public class OutOptionDto
    {
        /// <summary>
        /// モード設定取得/設定
        /// </summary>
        [DataMember]
        public ModeSetting? ModeSetting { get; set; }
    }
}
