namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの外気冷房制御
    /// </summary>
    public enum PatternInhibit
    {
        /// <summary>
        /// パターン値の設定なし
        /// <para>　　OSAIR = 0xff : 保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// <see cref="Inhibit.Enable"/>
        /// </summary>
        Enable = 1,

        /// <summary>
        /// <see cref="Inhibit.Inhi_MTR"/>
        /// </summary>
        Prohibited = 2,
    }
}
