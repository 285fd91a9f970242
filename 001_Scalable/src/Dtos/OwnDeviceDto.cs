using System;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// 自分のデバイスデータクラス
    /// </summary>
    public class OwnDeviceDto
    {
        /// <summary>
        /// 機器ID取得/設定
        /// </summary>
        [DataMember]
        public Guid MachineId { get; set; }

        /// <summary>
        /// 機器名取得/設定
        /// </summary>
        [DataMember]
        public string MachineName { get; set; }

        /// <summary>
        /// リージョンID取得/設定
        /// </summary>
        [DataMember]
        public Guid RegionId { get; set; }

        /// <summary>
        /// リージョン名取得/設定
        /// </summary>
        [DataMember]
        public string RegionName { get; set; }

        /// <summary>
        /// リージョンベースURI取得/設定
        /// </summary>
        [DataMember]
        public string RegionBaseUri { get; set; }
    }
}
