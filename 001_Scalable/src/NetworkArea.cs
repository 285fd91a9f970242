namespace Scalable
{
    /// <summary>
    /// ネットワークの範囲
    /// </summary>
    public enum NetworkArea
    {
        /// <summary>イントラネット</summary>
        Intranet,

        /// <summary>インターネット</summary>
        Internet,
    }
}
