namespace Scalable
{
    /// <summary>
    /// システムサービスのインターフェース
    /// </summary>
    public interface ISystemService
    {
        /// <summary>
        /// アプリケーションを終了します。
        /// </summary>
        void Exit();
    }
}
