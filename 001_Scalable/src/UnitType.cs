namespace Scalable
{
    /// <summary>ユニットタイプ</summary>
    public enum UnitType
    {
        /// <summary>業務用(ベンタン含む)</summary>
        Multi,

        /// <summary>個別用</summary>
        Custom,

        /// <summary>監視用</summary>
        General,

        /// <summary>I/Oエクスパンダー</summary>
        IO,

        /// <summary>ダンパー制御</summary>
        Damper,

        /// <summary>低濃度汚染源対策</summary>
        HeatExchanger,

        /// <summary>O.A(外気冷房を行う際に外気導入個所に接続して使用)</summary>
        MultiExternal = 10,

        /// <summary>SC,SH,DH,DA,DDX(外気冷房を行う際に外気導入個所に接続して使用)</summary>
        CustomExternal = 11,

        /// <summary>拡張ユニット / DC専用DXコイル制御ユニット(設定あり)</summary>
        DxCoilTa = 20,

        /// <summary>拡張ユニット / DC専用DXコイル制御ユニット(設定なし)</summary>
        DxCoilDdc = 21,

        /// <summary>拡張ユニット / DC専用温水
        /// <para>無制御ユニット(HWM)</para>
        /// </summary>
        HotWaterModule = 22,

        /// <summary>DIOユニット</summary>
        DIO = 23,

        /// <summary>パルス入力ユニット</summary>
        Pulse = 24
    }
}
