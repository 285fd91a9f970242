namespace Scalable
{
    /// <summary>
    /// 外気冷房制御
    /// </summary>
    public enum Inhibit
    {
        /// <summary>
        /// 常に有効（禁止解除）
        ///   <para>　　OSAIR = 0 : 禁止解除</para>
        /// </summary>
        Enable = 0,

        /// <summary>
        /// 中間期は禁止
        ///   <para>　　OSAIR = 2 : 中間期禁止</para>
        /// </summary>
        Inhi_M = 2,

        /// <summary>
        /// 中間期、外気冷房時間制御で禁止
        ///   <para>　　OSAIR = 4 : 中間期禁止＋時間制御</para>
        /// </summary>
        Inhi_T = 4,

        /// <summary>
        /// 外気冷房時間制御で禁止
        ///   <para>　　OSAIR = 1 : 時間制御</para>
        /// </summary>
        Inhi_R = 1,

        /// <summary>
        /// 中間期は禁止
        /// <para>外気冷房時間制御で禁止</para>
        /// <para>　　OSAIR = 6 : 中間期禁止＋時間制御</para>
        /// </summary>
        Inhi_MT = 6,

        /// <summary>
        /// 中間期は禁止
        /// <para>外気冷房時間制御で禁止</para>
        /// <para>　　OSAIR = 3 : 中間期禁止＋時間制御</para>
        /// </summary>
        Inhi_MR = 3,

        /// <summary>
        /// 中間期は禁止
        /// <para>外気冷房時間制御で禁止</para>
        /// <para>　　OSAIR = 5 : 中間期禁止＋時間制御</para>
        /// </summary>
        Inhi_TR = 5,

        /// <summary>
        /// 中間期は禁止
        /// <para>外気冷房時間制御で禁止</para>
        /// <para>　　OSAIR = 7 : 中間期禁止＋時間制御</para>
        /// </summary>
        Inhi_MTR = 7
    }
}
