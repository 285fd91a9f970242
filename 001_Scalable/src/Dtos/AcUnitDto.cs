/*
 * Data contract holding the settings and reported state of one air-conditioning unit. It is a flat
 * set of fields: a required integer Id, and per-mode set temperatures, fan speeds and louver
 * positions for auto, heat, cool, dry and fan. It also carries alarm and filter flags,
 * energy-saving and demand values, schedule ids, and min/max setpoint limits for each mode. Every
 * member is nullable except Id, so each field can be left unset.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace Scalable.Dtos
{
    /// <summary>
    /// Because of [DataContract], a DataContractSerializer handles only members marked
    /// [DataMember], and every property here carries that mark. Id is the only value type without
    /// '?', so it is always sent and can never be null. As a result its [Required] check is always
    /// satisfied, and an Id of 0 passes validation. The Max/Min pairs for Cool, Heat, Dry and Auto
    /// are plain values. Nothing in this class makes Min ≤ Max or keeps SetTemperature,
    /// AutoCoolTemperature or AutoHeatTemperature inside those limits.
    /// </summary>
    [DataContract]
    public class AcUnitDto
    {
        /// <summary>空調機ID</summary>
        [DataMember]
        [Required]
        public int Id { get; set; }

        /// <summary>運転ON／OFF</summary>
        [DataMember]
        public RunStop? OnOff { get; set; }

        /// <summary>運転モード</summary>
        [DataMember]
        public RunMode? Mode { get; set; }

        /// <summary>各運転モードの取りうる値：1以上／0以下
        /// 運転者が運転モードを切り替えた時、運転者の意志を伝える
        /// true：ユーザーの意志で運転モードを切り替えた
        /// false：自動で運転モードを切り替えた</summary>
        [DataMember]
        public int? ModePropriety { get; set; }

        /// <summary>設定温度</summary>
        [DataMember]
        public int? SetTemperature { get; set; }

        /// <summary>自動時設定温度</summary>
        [DataMember]
        public int? AutoTemperature { get; set; }

        /// <summary>暖房設定温度</summary>
        [DataMember]
        public int? HeatTemperature { get; set; }

        /// <summary>除湿設定温度</summary>
        [DataMember]
        public int? DryTemperature { get; set; }

        /// <summary>冷房設定温度</summary>
        [DataMember]
        public int? CoolTemperature { get; set; }

        /// <summary>暖房風速</summary>
        [DataMember]
        public FanSpeed? HeatSpeed { get; set; }

        /// <summary>自動風速</summary>
        [DataMember]
        public FanSpeed? AutoSpeed { get; set; }

        /// <summary>冷房風速</summary>
        [DataMember]
        public FanSpeed? CoolSpeed { get; set; }

        /// <summary>除湿風速</summary>
        [DataMember]
        public FanSpeed? DrySpeed { get; set; }

        /// <summary>送風風速</summary>
        [DataMember]
        public FanSpeed? FanSpeed { get; set; }

        /// <summary>自動風向</summary>
        [DataMember]
        public Louver? AutoLouver { get; set; }

        /// <summary>除湿風向</summary>
        [DataMember]
        public Louver? DryLouver { get; set; }

        /// <summary>暖房風向</summary>
        [DataMember]
        public Louver? HeatLouver { get; set; }

        /// <summary>冷房風向</summary>
        [DataMember]
        public Louver? CoolLouver { get; set; }

        /// <summary>送風風向</summary>
        [DataMember]
        public Louver? FanLouver { get; set; }

        /// <summary>吸込み温度</summary>
        [DataMember]
        public int? AirTemperature { get; set; }

        /// <summary>換気状態</summary>
        [DataMember]
        public VentilationMode? VentilationMode { get; set; }

        /// <summary>換気状態判定</summary>
        [DataMember]
        public bool? Ventilation { get; set; }

        /// <summary>運転禁止</summary>
        [DataMember]
        public Inhibit? Inhibit { get; set; }

        /// <summary>フィルターサイン</summary>
        [DataMember]
        public bool? FilterSign { get; set; }

        /// <summary>フィルターリセットスイッチ</summary>
        [DataMember]
        public bool? FilterSignReset { get; set; }

        /// <summary>異常内容</summary>
        [DataMember]
        public string Alarm { get; set; }

        /// <summary>異常コード</summary>
        [DataMember]
        public string AlarmCode { get; set; }

        /// <summary>アラームリセットスイッチ</summary>
        [DataMember]
        public bool? AlarmReset { get; set; }

        /// <summary>電力調整レベル</summary>
        [DataMember]
        public int? PowerLevel { get; set; }

        /// <summary>強制サーモオフ（ビル用OFF信号入力）</summary>
        [DataMember]
        public bool? ForcedThermoOff { get; set; }

        /// <summary>強制サーモオフ解除</summary>
        [DataMember]
        public bool? ForcedThermoOffReset { get; set; }

        /// <summary>省エネモード</summary>
        [DataMember]
        public Save? Save { get; set; }

        /// <summary>エコ温度帯シフト</summary>
        [DataMember]
        public bool? EcoTemperatureShift { get; set; }

        /// <summary>室外機のデマンドレベル</summary>
        [DataMember]
        public int? OutdoorDemand { get; set; }

        /// <summary>マスタースケジュール情報</summary>
        [DataMember]
        public int? MasterScheduleId { get; set; }

        /// <summary>課金スケジュール情報</summary>
        [DataMember]
        public int? BillingScheduleId { get; set; }

        /// <summary>冷房最高設定温度制限値</summary>
        [DataMember]
        public int? CoolMaxValue { get; set; }

        /// <summary>冷房最低設定温度制限値</summary>
        [DataMember]
        public int? CoolMinValue { get; set; }

        /// <summary>暖房最高設定温度制限値</summary>
        [DataMember]
        public int? HeatMaxValue { get; set; }

        /// <summary>暖房最低設定温度制限値</summary>
        [DataMember]
        public int? HeatMinValue { get; set; }

        /// <summary>除湿最高設定温度制限値</summary>
        [DataMember]
        public int? DryMaxValue { get; set; }

        /// <summary>除湿最低設定温度制限値</summary>
        [DataMember]
        public int? DryMinValue { get; set; }

        /// <summary>自動最高設定温度制限値</summary>
        [DataMember]
        public int? AutoMaxValue { get; set; }

        /// <summary>自動最低設定温度制限値</summary>
        [DataMember]
        public int? AutoMinValue { get; set; }

        /// <summary>追加機能</summary>
        [DataMember]
        public int? AddFunc { get; set; }

        /// <summary>任意設定で設定される自動運転時冷房設定温度</summary>
        [DataMember]
        public int? AutoCoolTemperature { get; set; }

        /// <summary>任意設定で設定される自動運転時暖房設定温度</summary>
        [DataMember]
        public int? AutoHeatTemperature { get; set; }

        /// <summary>やわらか冷房の適用有無</summary>
        [DataMember]
        public bool? SoftCool { get; set; }

        /// <summary>ペア温調設定</summary>
        [DataMember]
        public bool? DualSetPoint { get; set; }

        /// <summary>複数テナント対応の室外機か否か</summary>
        [DataMember]
        public bool? MultiTenant { get; set; }

        /// <summary>自動時運転モード</summary>
        [DataMember]
        public RunMode? AutoMode { get; set; }

        /// <summary>空調機ステータス/br>
        /// 空調機ユニットの最終変更状態を把握する為の情報</summary>
        [DataMember]
        public UnitStatus? AcStatus { get; set; }
    }
}
