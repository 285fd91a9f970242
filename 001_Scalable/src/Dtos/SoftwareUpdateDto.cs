using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// ソフトウェアアップデートデータクラス
    /// </summary>
    [DataContract]
    public class SoftwareUpdateDto
    {
        /// <summary>
        /// 有無取得/設定
        /// </summary>
        [DataMember]
        public bool Available { get; set; }

        /// <summary>
        /// サイズ取得/設定
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// 内容取得/設定
        /// </summary>
        [DataMember]
        public string Content { get; set; }
    }
}
