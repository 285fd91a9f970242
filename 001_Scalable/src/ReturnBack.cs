namespace Scalable
{
    /// <summary>
    /// スケジュール復帰
    /// </summary>
    public enum ReturnBack
    {
        /// <summary>
        /// スケジュール復帰機能なし
        /// <para>　　RB = 1 : 復帰なし</para>
        /// </summary>
        Release = 1,

        /// <summary>
        /// 冷房スケジュール復帰
        /// <para>　　RB = 2</para>
        /// </summary>
        Cool = 2,

        /// <summary>
        /// 暖房スケジュール復帰
        /// <para>　　RB = 4</para>
        /// </summary>
        Heat = 4,

        /// <summary>
        /// 冷房/暖房スケジュール復帰
        /// <para>　　RB = 6</para>
        /// </summary>
        Both = Cool | Heat
    }
}
