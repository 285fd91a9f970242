namespace Scalable
{
    /// <summary>換気システムモードの選択肢</summary>
    public enum VentilationMode
    {
        /// <summary>停止モード</summary>
        Off,

        /// <summary>バイパスモード</summary>
        Bypass,

        /// <summary>熱交換モード</summary>
        HeatExchange,

        /// <summary>自動モード</summary>
        Auto,

        /// <summary>24時間制御(全熱交換)</summary>
        TwentyFour,

        /// <summary>夜間制御</summary>
        Night
    }
}
