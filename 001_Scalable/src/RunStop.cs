namespace Scalable
{
    /// <summary>運転/停止</summary>
    public enum RunStop
    {
        /// <summary>運転</summary>
        On = 3,

        /// <summary>停止</summary>
        Off = 2
    }
}
