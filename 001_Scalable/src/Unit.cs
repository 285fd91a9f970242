namespace Scalable
{
    /// <summary>
    /// 時〜日の指定
    /// </summary>
    public enum Unit
    {
        /// <summary>未使用</summary>
        _ = 0
    }
}
