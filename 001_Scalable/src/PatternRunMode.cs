namespace Scalable
{
    /// <summary>パターンの運転モード</summary>
    public enum PatternRunMode
    {
        /// <summary>パターン値の設定なし</summary>
        Keep = 0,

        /// <summary><see cref="RunMode.NoUse"/></summary>
        NoUse,

        /// <summary><see cref="RunMode.Heat"/></summary>
        Heat,

        /// <summary><see cref="RunMode.Cool"/></summary>
        Cool,

        /// <summary><see cref="RunMode.Fan"/></summary>
        Fan,

        /// <summary><see cref="RunMode.Dry"/></summary>
        Dry,

        /// <summary><see cref="RunMode.Auto"/></summary>
        Auto
    }
}
