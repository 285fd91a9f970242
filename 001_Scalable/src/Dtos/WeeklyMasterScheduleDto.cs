using System.Runtime.Serialization;

namespace Scalable.Dtos
{
    /// <summary>
    /// マスターベース週間スケジュールデータクラス
    /// </summary>
    [DataContract]
    public class WeeklyMasterScheduleDto : WeeklyScheduleDtoBase
    {
        /// <summary>
        /// 運転/停止取得/設定
        /// </summary>
        [DataMember]
        public RunStop? OnOff { get; set; }

        /// <summary>
        /// 運転モード取得/設定
        /// </summary>
        [DataMember]
        public RunMode? Mode { get; set; }

        /// <summary>
        /// 設定温度取得/設定
        /// </summary>
        [DataMember]
        public int? SetTemperature { get; set; }

        /// <summary>
        /// 外気冷房制御取得/設定
        /// </summary>
        [DataMember]
        public Inhibit? Inhibit { get; set; }

        /// <summary>
        /// スケジュール復帰取得/設定
        /// </summary>
        [DataMember]
        public ReturnBack? ReturnBack { get; set; }

        /// <summary>
        /// 冷房戻し温度取得/設定
        /// </summary>
        [DataMember]
        public int? ReturnCoolTemp { get; set; }

        /// <summary>
        /// 冷房戻し時間取得/設定
        /// </summary>
        [DataMember]
        public int? ReturnCoolTime { get; set; }

        /// <summary>
        /// 暖房戻し温度取得/設定
        /// </summary>
        [DataMember]
        public int? ReturnHeatTemp { get; set; }

        /// <summary>
        /// 暖房戻し時間取得/設定
        /// </summary>
        [DataMember]
        public int? ReturnHeatTime { get; set; }

        /// <summary>
        /// ナイトセットバック取得/設定
        /// </summary>
        [DataMember]
        public Save? Save { get; set; }

        /// <summary>
        /// 換気システムモード取得/設定
        /// </summary>
        [DataMember]
        public VentilationMode? VentilationMode { get; set; }

        /// <summary>
        /// 換気システム取得/設定
        /// </summary>
        [DataMember]
        public bool? Ventilation { get; set; }
    }
}
