namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの<see cref="ReturnBack"/>用。
    /// </summary>
    public enum PatternReturnBack
    {
        /// <summary>
        /// パターン値の設定なし
        /// <para>　　DM_RB = 0xff : 保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// スケジュール復帰なし
        /// <para>　　DM_RB = <see cref="ReturnBack.Release"/></para>
        /// </summary>
        Release = 1,

        /// <summary>
        /// パターンの温度設定に設定
        /// <para>　　DM_RB = 2,4,6</para>
        /// </summary>
        Setting = 2
    }
}
