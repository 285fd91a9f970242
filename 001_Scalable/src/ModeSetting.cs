namespace Scalable
{
    /// <summary>モード設定</summary>
    public enum ModeSetting
    {
        /// <summary>通常</summary>
        Normal = 0,

        /// <summary>冷房のみ</summary>
        OnlyCool = 1,

        /// <summary>暖房のみ</summary>
        OnlyHeat = 2,

        /// <summary>無効</summary>
        Invalid = 3
    }
}
