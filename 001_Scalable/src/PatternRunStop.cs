namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの運転/停止
    /// </summary>
    public enum PatternRunStop
    {
        /// <summary>
        /// パターン値の設定なし
        /// <para>　　ONOFF = 0 : 保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// 運転
        /// <para>　　ONOFF = <see cref="RunStop.On"/></para>
        /// </summary>
        On = 1,

        /// <summary>
        /// 停止
        /// <para>　　ONOFF = <see cref="RunStop.Off"/></para>
        /// </summary>
        Off = 2
    }
}
