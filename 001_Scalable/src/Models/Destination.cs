using System;

namespace Scalable.Models
{
    /// <summary>
    /// ベースURI（接続先）
    /// </summary>
    public class Destination : IEquatable<Destination>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="baseUri">ベースURI</param>
        public Destination(string baseUri)
            : this(baseUri, Guid.Empty, baseUri)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineName">マシン名</param>
        /// <param name="machineId">マシン ID</param>
        /// <param name="baseUri">ベースURI</param>
        public Destination(
            string machineName,
            Guid machineId,
            string baseUri)
        {
            // Only baseUri is required; the one-argument constructor reuses it as the machine name
            // with an empty Guid.
            if (string.IsNullOrWhiteSpace(baseUri))
                throw new ArgumentException("URI が指定されていません。", nameof(baseUri));

            // All members are immutable, so Equals and GetHashCode stay stable while the object is
            // a dictionary key.
            this.MachineName = machineName;
            this.MachineId = machineId;
            this.BaseUri = baseUri;
        }

        /// <summary>
        /// マシン名
        /// </summary>
        public string MachineName { get; }

        /// <summary>
        /// マシン ID
        /// </summary>
        public Guid MachineId { get; }

        /// <summary>
        /// ベースURI
        /// </summary>
        public string BaseUri { get; }

        /// <summary>
        /// 内容が等しいかどうか確認する
        /// </summary>
        /// <param name="obj">比較するオブジェクト</param>
        /// <returns>内容が同じなら true</returns>
        public override bool Equals(object obj) =>
            (obj != null &&
            (obj.GetType() == typeof(Destination)) &&
            (this.Equals(obj as Destination)));

        /// <summary>
        /// 内容が等しいかどうか確認する
        /// </summary>
        /// <param name="other">比較するオブジェクト</param>
        /// <returns>内容が同じなら true</returns>
        public bool Equals(Destination other) =>
            other != null &&
            this.MachineName == other.MachineName &&
            this.MachineId == other.MachineId &&
            this.BaseUri == other.BaseUri;

        /// <summary>
        /// グットハッシュ生成
        /// </summary>
        /// <returns>ハッシュ値</returns>
        public override int GetHashCode() =>
            31 ^
            (this.MachineName == null ? 0 : this.MachineName.GetHashCode()) ^
            this.MachineId.GetHashCode() ^
            (this.BaseUri == null ? 0 : this.BaseUri.GetHashCode());
    }
}
