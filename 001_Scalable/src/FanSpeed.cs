namespace Scalable
{
    /// <summary>風速</summary>
    public enum FanSpeed
    {
        /// <summary>無し</summary>
        NoUse,

        /// <summary>停止</summary>
        Stop,

        /// <summary>自動</summary>
        Auto,

        /// <summary>HH</summary>
        HH,

        /// <summary>H</summary>
        H,

        /// <summary>L</summary>
        L,

        /// <summary>LL</summary>
        LL,

        /// <summary>H
        /// <para>(シフト空調)</para>
        /// </summary>
        H_Shift = 12,

        /// <summary>L
        /// <para>(シフト空調)</para>
        /// </summary>
        L_Shift = 13
    }
}
