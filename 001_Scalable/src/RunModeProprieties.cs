using System;

namespace Scalable
{
    /// <summary>
    /// 運転モード=<see cref="RunMode.Auto"/>
    /// における、Auto で許容できるモード
    /// </summary>
    [Flags]
    public enum RunModeProprieties
    {
        /// <summary>すべてNG</summary>
        None,

        /// <summary>Fanを許容する</summary>
        Fan = 1 << 0,

        /// <summary>冷房を許容する</summary>
        Cool = 1 << 1,

        /// <summary>除湿を許容する</summary>
        Dry = 1 << 2,

        /// <summary>暖房を許容する</summary>
        Heat = 1 << 3,

        /// <summary>換気システムを許容する</summary>
        Ventilation = 1 << 4,

        // Auto の設定では外気冷房を許容しない。

        /// <summary>Autoを許容する</summary>
        Auto = 1 << 5
    }
}
