using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// バージョンデータクラス
    /// </summary>
    [DataContract]
    public class VersionDto
    {
        /// <summary>
        /// バージョン取得/設定
        /// </summary>
        [DataMember]
        public string Version { get; set; }
    }
}
