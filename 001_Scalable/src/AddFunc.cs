using System;

namespace Scalable
{
    /// <summary>追加機能。</summary>
    [Flags]
    public enum AddFunc
    {
        /// <summary>機能なし</summary>
        None = 0,

        /// <summary>ナイトセットバック</summary>
        Save = 1,

        /// <summary>換気システム</summary>
        Vent = 2,

        /// <summary>シフト空調なし</summary>
        Shift = 4,

        /// <summary>ソフトドライあり</summary>
        Soft = 8,

        /// <summary>デュアル設定範囲(One.L)あり</summary>
        Dual = 16,
    }
}
