namespace Scalable
{
    /// <summary>ログインのステータスを管理する。</summary>
    public enum LoginStatus
    {
        /// <summary>ログイン前</summary>
        LoggedOut,

        /// <summary>ログイン済</summary>
        LoggedIn,

        /// <summary>保存値にしたがう</summary>
        Keep
    }
}
