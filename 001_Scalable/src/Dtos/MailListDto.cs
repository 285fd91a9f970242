using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// メールリストデータクラス
    /// </summary>
    [DataContract]
    public class MailListDto
    {
        /// <summary>
        /// ID取得/設定
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// アドレス取得/設定
        /// </summary>
        [DataMember]
        public string Address { get; set; }
    }
}
