namespace Scalable
{
    /// <summary>パスワードのインプットモード</summary>
    public enum PasswordInputMode
    {
        /// <summary>デフォルト</summary>
        None,

        /// <summary>現在のパスワードを入力</summary>
        Old,

        /// <summary>新しいパスワードを入力</summary>
        New,

        /// <summary>パスワードを確認</summary>
        Verify
    }
}
