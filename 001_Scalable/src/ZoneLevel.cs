namespace Scalable
{
    /// <summary>
    /// ビルゾーン管理の階層情報
    /// </summary>
    public enum ZoneLevel
    {
        /// <summary>
        /// ゾーン管理なし
        ///
        /// <para>
        ///     この値はZone Idなしビルのビルに対して適用される。
        ///     それ以外は指定しない事。
        /// </para>
        /// </summary>
        None = 0x00,

        /// <summary>フロア階層</summary>
        Floor = 0x01,

        /// <summary>テナント階層</summary>
        Tenant = 0x02,

        /// <summary>エリア階層</summary>
        Area = 0x03
    }
}
