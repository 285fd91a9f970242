/*
 * Data contract for a service action: an optional ActionMode (Reboot or Shutdown) and a list of
 * string arguments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// サービスアクションデータクラス
    /// </summary>
    [DataContract]
    public class ServiceActionDto
    {
        /// <summary>
        /// 動作モード取得/設定
        /// </summary>
        [DataMember]
        public ActionMode? ActionMode { get; set; }

        /// <summary>
        /// 引数リスト取得/設定
        /// </summary>
        [DataMember]
        public IEnumerable<string> Arguments { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServiceActionDto()
        {
            // Starts as an empty sequence so an action with no arguments enumerates without a null
            // check.
            Arguments = Enumerable.Empty<string>();
        }
    }
}
