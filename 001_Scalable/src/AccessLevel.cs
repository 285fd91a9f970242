namespace Scalable
{
    /// <summary>
    /// アクセスレベルを表現します。
    /// </summary>
    public enum AccessLevel : int
    {
        /// <summary>
        /// アクセスレベルの指定はありません。
        /// </summary>
        None = 0,

        /// <summary>
        /// 管理者アクセスです。
        /// </summary>
        Administrators = 1,

        /// <summary>
        /// 一般ユーザーアクセスです。
        /// </summary>
        Users = 2,

        /// <summary>
        /// CSインテグレータアクセスです。
        /// </summary>
        Integrator = 3,

        /// <summary>
        /// 認証外アクセスです。
        /// </summary>
        Anonymous = 4,
    }
}
