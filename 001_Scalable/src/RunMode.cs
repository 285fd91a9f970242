namespace Scalable
{
    /// <summary>運転モードの選択肢</summary>
    public enum RunMode
    {
        /// <summary>選択肢に無し</summary>
        NoUse,

        /// <summary>暖房</summary>
        Heat,

        /// <summary>冷房</summary>
        Cool,

        /// <summary>ファン</summary>
        Fan,

        /// <summary>ドライ</summary>
        Dry,

        /// <summary>自動</summary>
        Auto,

        /// <summary>
        /// 自動(冷房のみ)
        /// <para>エアーコンのモードはサポートしません</para>
        /// </summary>
        Auto_Cool
    }
}
