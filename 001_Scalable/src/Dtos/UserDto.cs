using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// ユーザーデータクラス
    /// </summary>
    [DataContract]
    public class UserDto
    {
        /// <summary>
        /// ID取得/設定
        /// </summary>
        [Required]
        [DataMember(IsRequired = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// ユーザー名取得/設定
        /// </summary>
        [DataMember]
        [StringLength(64, MinimumLength = 8)]
        public string Username { get; set; }

        /// <summary>
        /// パスワード取得/設定
        /// </summary>
        [DataMember]
        [StringLength(64, MinimumLength = 8)]
        public string Password { get; set; }

        /// <summary>
        /// アクセスレベル取得/設定
        /// </summary>
        [DataMember]
        public AccessLevel Level { get; set; }

        /// <summary>
        /// 自分のデバイス列挙型取得/設定
        /// </summary>
        [DataMember]
        public IEnumerable<OwnDeviceDto> OwnDevices { get; set; }

        /// <summary>
        /// アクセスの列挙型取得/設定
        /// </summary>
        [DataMember]
        public IEnumerable<AccessDto> Accesses { get; set; } = Enumerable.Empty<AccessDto>();
    }
}
