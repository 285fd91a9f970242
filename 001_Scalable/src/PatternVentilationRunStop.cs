namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの換気システムON/OFF用。
    /// </summary>
    public enum PatternVentilationRunStop
    {
        /// <summary>
        /// パターンの設定なし
        /// <para>　　V_ONOFF = 0 : 設定保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// <see cref="RunStop.On"/>
        /// </summary>
        On = 1,

        /// <summary>
        /// <see cref="RunStop.Off"/>
        /// </summary>
        Off = 2
    }
}
