namespace Scalable
{
    /// <summary>
    /// 小数点ピッチ表示設定
    /// </summary>
    public enum TemperaturePitch
    {
        /// <summary> 1 ピッチ </summary>
        One = 1,

        /// <summary> 0.5 ピッチ </summary>
        PointFive = 2
    }
}
