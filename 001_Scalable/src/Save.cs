namespace Scalable
{
    /// <summary>
    /// ナイトセットバック
    /// </summary>
    public enum Save
    {
        /// <summary>
        /// なし
        /// <para>　　MSSUB = 0：使用しない</para>
        /// </summary>
        None,

        /// <summary>
        /// セットバック値に対するセットバック
        /// <para>　　MSSUB = 1：セットバック値 + xx℃</para>
        /// <para>　　外気温が、ナイトセットバック温度(MSTEMP)以上の時　⇒ ナイトセットバック設定温度(MSTEMP) + xx℃</para>
        /// </summary>
        X,

        /// <summary>
        /// スケジュール値に対するセットバック
        /// <para>　　MSSUB = 2：スケジュール値 - 5℃</para>
        /// <para>　　外気温が、ナイトセットバック温度(MSTEMP)以上の時　⇒ スケジュール値(TEMP)-5℃</para>
        /// </summary>
        Fifty,

        /// <summary>
        /// 機能無効
        /// <para>　　MSSUB = 3：セットバック値 + 0 ℃</para>
        /// <para>　　外気温に関係なく　⇒ 常にセットバックしない(常に設定温度OFF)</para>
        /// </summary>
        Off
    }
}
