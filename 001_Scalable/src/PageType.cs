namespace Scalable
{
    /// <summary>
    /// ページタイプを表現するクラス
    /// </summary>
    public enum PageType
    {
        /// <summary>フル画面モード</summary>
        FullScreen,

        /// <summary>一覧</summary>
        Master,

        /// <summary>詳細</summary>
        Detail
    }
}
