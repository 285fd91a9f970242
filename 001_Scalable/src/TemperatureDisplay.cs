namespace Scalable
{
    /// <summary>
    /// 温度表示単位を表現します。
    /// </summary>
    public enum TemperatureDisplay
    {
        /// <summary>
        /// 摂氏 小数点第0位で丸める
        /// </summary>
        CelciusOne,

        /// <summary>
        /// 摂氏 小数点第1位で丸める
        /// </summary>
        CelciusPointFive,

        /// <summary>
        /// 受信した摂氏を元に 小数点第0位で丸められた華氏換算
        /// </summary>
        FahrenheitOne
    }
}
