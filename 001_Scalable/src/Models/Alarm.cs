/*
 * Holds the alarm history and the mail destination list that screens bind to, and hands loading,
 * saving and validation to IAlarmService. Histories is always replaced as a whole. Mail entries
 * live in mailSource and are shown only through a read-only wrapper, so they change only through
 * this model's methods. Saving and deleting act on touch.SelectedMail, and when no mail is
 * selected they complete without doing anything. Whether a save creates or updates an entry is
 * decided by touch.IsAddressAdd at the time of the call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Scalable.Services;
using System.Collections.ObjectModel;

namespace Scalable.Models
{
    /// <summary>
    /// アラーム担当モデル
    /// </summary>
    public class Alarm : NotificationObject
    {
        /// <summary>
        /// ユーザーが見ている画面
        /// </summary>
        private readonly UserTouch touch;

        /// <summary>
        /// アラームサービス
        /// </summary>
        private readonly IAlarmService alarmService;

        /// <summary>
        /// ダイレクトメール送信先のリスト
        /// </summary>
        private ObservableCollection<MailList> mailSource;

        /// <summary>
        /// ダイレクトメール送信先リスト
        /// （読み取り専用）
        /// </summary>
        private ReadOnlyObservableCollection<MailList> mailList;

        /// <summary>
        /// アラーム履歴リスト
        /// </summary>
        private IEnumerable<History> histories;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="touch">ユーザーが見ている画面</param>
        /// <param name="alarmService">アラームサービス</param>
        public Alarm(UserTouch touch, IAlarmService alarmService)
        {
            this.touch = touch;
            this.alarmService = alarmService;
            // Histories starts as an empty sequence, not null, so it can be enumerated before Load
            // has run.
            histories = Enumerable.Empty<History>();
            mailSource = new ObservableCollection<MailList>();
            // The wrapper is built once over mailSource, so every Add, Remove and Clear on
            // mailSource shows through MailList along with its collection-change notifications.
            mailList = new ReadOnlyObservableCollection<MailList>(mailSource);
        }

        /// <summary>
        /// アラーム履歴リスト
        /// </summary>
        public IEnumerable<History> Histories
        {
            get { return histories; }
            private set 
            {
                // The comparison is by reference, so assigning the same sequence instance again
                // raises no notification even if its contents have changed.
                if (histories != value) 
                {
                    histories = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// ダイレクトメール送信先リスト
        /// </summary>
        public ReadOnlyObservableCollection<MailList> MailList
        {
            get { return mailList; }
        }

        /// <summary>
        /// アラームの取得
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task Load() =>
            Histories = await alarmService.LoadHistories();

        /// <summary>
        /// アラームの消去
        /// </summary>
        public void ClearCache()
        {
            // The local history is emptied before the service cache is cleared, so it is already
            // empty if the service call throws.
            Histories = Enumerable.Empty<History>();
            alarmService.ClearCache();
        }

        /// <summary>
        /// アラーム履歴をリセット
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task ResetHistory()
        {
            // History is emptied before the reset is awaited, and it is not restored if the reset
            // fails.
            Histories = Enumerable.Empty<History>();
            await alarmService.ResetHistory();
        }

        /// <summary>
        /// メール送信先リストを取得
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task LoadAddresses()
        {
            // Loaded entries are appended to what mailSource already holds. Calling this again
            // without ClearAddress adds the loaded entries a second time.
            foreach (var address in await alarmService.LoadAddresses()) 
            {
                mailSource.Add(address);
            }
        }

        /// <summary>
        /// メールアドレス追加可否
        /// </summary>
        /// <param name="address">メールアドレス</param>
        /// <returns>満タンでなければtrue</returns>
        public bool CanSaveAddress(string address) => touch.SelectedMail.Match(
            info => alarmService.CanSaveName(address, info.Id),
            () => alarmService.CanSaveName(address, 0));

        /// <summary>
        /// メールアドレスを保存
        /// （新規追加または変更）
        /// </summary>
        /// <param name="address">メールアドレス</param>
        /// <returns>非同期処理</returns>
        public async Task SaveAddress(string address) => await
                (from mail in touch.SelectedMail
                 select SetMailInfo(mail, address))
                   .Match(task => task, () => Task.FromResult(0));

        /// <summary>
        /// メールアドレスを削除
        /// </summary>
        /// <returns>非同期処理</returns>
        public async Task DeleteAddress() => await
                (from mail in touch.SelectedMail
                 select DeleteMailInfo(mail))
                   .Match(t => t, () => Task.FromResult(0));

        /// <summary>
        /// Writes the new address into the selected entry first, then either creates it through the
        /// service or updates it. On create, the returned entry is added to mailSource only when
        /// the service returns one, and no error is raised otherwise.
        /// </summary>
        async Task SetMailInfo(MailList mail, string address)
        {
            mail.Address = address;
            if (touch.IsAddressAdd) 
            {
                var add = await alarmService.CreateAddress(mail);
                add.Match(addAddress => { mailSource.Add(addAddress); }, () => { });
            }
            else 
            {
                await alarmService.UpdateAddress(mail);
            }
        }

        /// <summary>
        /// メールアドレスを削除
        /// </summary>
        /// <param name="mail">メールアドレス</param>
        /// <returns>非同期処理</returns>
        async Task DeleteMailInfo(MailList mail)
        {
            // The listed entry is found by Id, not by reference. First throws
            // InvalidOperationException when no listed entry has that Id, and it does so before
            // the service is called. The local removal happens before the service delete is
            // awaited.
            var removed = mailList.First(a => a.Id == mail.Id);
            mailSource.Remove(removed);
            await alarmService.DeleteAddress(mail.Id);
        }

        /// <summary>
        /// ダイレクトメール送信先リストの消去
        /// </summary>
        public void ClearAddress() 
        {
            // The service cache is cleared before the local list, so a following LoadAddresses
            // starts from an empty list.
            alarmService.ClearAddressCache();
            mailSource.Clear();
        }
    }
}
