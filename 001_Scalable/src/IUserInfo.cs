using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Scalable
{
    /// <summary>
    /// ユーザーのアカウント情報を表現します。
    /// </summary>
    public interface IUserInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// ユーザーのIDを取得します。
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// ユーザーネームを取得/設定します。
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// パスワードを取得/設定します。
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// アクセスレベルを取得します。
        /// </summary>
        AccessLevel Level { get; set; }

        /// <summary>
        /// アクセス可能なビルを取得します。
        /// </summary>
        IEnumerable<UserAccess> Accesses { get; set; }

        /// <summary>
        /// ログインしているかどうかをフラグで返します。
        /// </summary>
        bool IsLogined { get; }
    }
}
