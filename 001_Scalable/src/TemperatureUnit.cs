namespace Scalable
{
    /// <summary>
    /// 温度単位
    /// </summary>
    public enum TemperatureUnit
    {
        /// <summary>摂氏</summary>
        Celcius = 1,

        /// <summary>華氏</summary>
        Fahrenheit = 2,
    }
}
