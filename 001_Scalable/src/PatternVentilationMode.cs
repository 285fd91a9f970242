namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの<see cref="VentilationMode"/>用。
    /// </summary>
    public enum PatternVentilationMode
    {
        /// <summary>
        /// パターン値の設定なし
        /// <para>　　V_MDAIR = 0xff : 保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// <see cref="VentilationMode.Off"/>
        /// </summary>
        Off = 1,

        /// <summary>
        /// <see cref="VentilationMode.Bypass"/>
        /// </summary>
        Bypass,

        /// <summary>
        /// <see cref="VentilationMode.HeatExchange"/>
        /// </summary>
        HeatExchange,

        /// <summary>
        /// <see cref="VentilationMode.Auto"/>
        /// </summary>
        Auto,

        /// <summary>
        /// <see cref="VentilationMode.TwentyFour"/>
        /// </summary>
        TwentyFour,

        /// <summary>
        /// <see cref="VentilationMode.Night"/>
        /// </summary>
        Night
    }
}
