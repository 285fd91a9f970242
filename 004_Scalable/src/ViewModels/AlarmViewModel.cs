/*
 * Alarm settings menu: opens the access history list, resets the history after the user confirms,
 * and opens the mail address list. Whether the account may change alarms is read once, at
 * construction, into CanAlarmSetting and CanSetting. CanSetting enables the reset and mail-list
 * commands, while viewing history is always enabled. alarm is not kept in a field; the command
 * handlers capture it.
 */
namespace Scalable.ViewModels
{
    using Prism.Navigation;
    using Reactive.Bindings;
    using Scalable.Models;
    using Scalable.Resx;
    using Scalable.Services;

    /// <summary>
    /// アラーム設定画面のViewModel
    /// </summary>
    public class AlarmViewModel : ViewModelBase
    {
        /// <summary>
        /// Prismナビゲーションサービス
        /// </summary>
        private INavigationService navigationService;

        /// <summary>
        /// フォームダイアログ制御
        /// </summary>
        private readonly IFormsDialogService formsDialogService;

        /// <summary>
        /// ユーザーアカウント
        /// </summary>
        private readonly UserAccount account;

        /// <summary>
        /// 編集ボタン押下可否
        /// </summary>
        public ReactiveProperty<bool> CanSetting { get; } = new ReactiveProperty<bool>(true);

        /// <summary>
        /// 有効かどうかのフラグ
        /// </summary>
        private bool canAlarmSetting = true;

        /// <summary>
        /// メールアドレス欄の活性
        /// </summary>
        public bool CanAlarmSetting
        {
            get
            {
                return this.canAlarmSetting;
            }

            set
            {
                this.SetProperty(ref this.canAlarmSetting, value);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService">Prismナビゲーションサービス</param>
        /// <param name="formsDialogService">フォームダイアログ制御</param>
        /// <param name="account">ユーザーアカウント</param>
        /// <param name="alarm">アラート</param>
        public AlarmViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserAccount account, Alarm alarm)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.account = account;
            // Both flags come from AllowChangeAlarm at construction and are never read again.
            // CanAlarmSetting is a bindable property, and CanSetting is the source for command
            // availability.
            this.CanAlarmSetting = account.AllowChangeAlarm();
            this.CanSetting.Value = account.AllowChangeAlarm();

            // アクセス履歴ボタン押下
            this.PerformHistory = new AsyncReactiveCommand();
            // This command has no permission gate, so history can be viewed even when changes are
            // not allowed.
            this.PerformHistory.Subscribe(async (_) =>
            {
                // 履歴リスト画面へ遷移
                await this.navigationService.NavigateAsync("HistoryListPage");
            });

            // アクセス履歴リセットボタンボタン押下
            this.PerformHistoryReset = this.CanSetting.ToAsyncReactiveCommand();
            // ResetHistory runs only when the user picks Yes; No closes the dialog and changes
            // nothing.
            this.PerformHistoryReset.Subscribe(async (_) =>
            {
                // 確認ダイアログ表示
                if (await formsDialogService.DisplayAlertAsync(
                                    AppResources.Confirm,
                                    AppResources.ConfirmationOfClearMessage,
                                    AppResources.Yes,
                                    AppResources.No))
                {
                    // Scalineに履歴リセットを送る
                    await alarm.ResetHistory();
                }
            });

            // メールリスト編集ボタン押下
            this.PerformMail = this.CanSetting.ToAsyncReactiveCommand();
            // ClearAddress is called without await before navigating, so the address selection is
            // reset each time the list is opened from here.
            this.PerformMail.Subscribe(async (_) =>
            {
                // 編集するアドレスの選択をクリア
                alarm.ClearAddress();

                // メールアドレスリスト編集画面
                await this.navigationService.NavigateAsync("AlarmMailListPage");
            });
        }

        /// <summary>
        /// アクセス履歴ボタン押下コマンド
        /// </summary>
        public AsyncReactiveCommand PerformHistory { get; private set; }

        /// <summary>
        /// アクセス履歴リセットボタン押下コマンド
        /// </summary>
        public AsyncReactiveCommand PerformHistoryReset { get; private set; }

        /// <summary>
        /// メールリスト編集ボタン押下コマンド
        /// </summary>
        public AsyncReactiveCommand PerformMail { get; private set; }
    }
}
