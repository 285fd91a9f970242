namespace Scalable.Dtos
{
    /// <summary>
    /// ユーザーアカウントデータクラス
    /// </summary>
    public class UserAccountDto
    {
        /// <summary>
        /// ネットワーク範囲
        /// </summary>
        public NetworkArea NetworkArea { get; set; }

        /// <summary>
        /// アドレス
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 機器ID
        /// </summary>
        public string MachineId { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// ログインステータス
        /// </summary>
        public LoginStatus LoginStatus { get; set; }
    }
}
