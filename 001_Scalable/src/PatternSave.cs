namespace Scalable
{
    /// <summary>
    /// パターンのスケジュールの<see cref="Save"/>用。
    /// </summary>
    public enum PatternSave
    {
        /// <summary>
        /// パターンの設定なし
        /// <para>　　MSSUB = 0xff : 設定保存値</para>
        /// </summary>
        Keep = 0,

        /// <summary>
        /// <see cref="Save.None"/>
        /// </summary>
        None = 1,

        /// <summary>
        /// <see cref="Save.X"/>
        /// </summary>
        X = 2,

        /// <summary>
        /// <see cref="Save.Fifty"/>
        /// </summary>
        Fifty = 3,

        /// <summary>
        /// <see cref="Save.Off"/>
        /// </summary>
        Off = 4
    }
}
