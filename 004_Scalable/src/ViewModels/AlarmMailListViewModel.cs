/*
 * Lists the alert mail addresses held by alarm and starts adding, editing or deleting them.
 * Addresses mirrors alarm.MailList and wraps each entry in a MailAddressViewModel. Its count,
 * together with the account's permission, decides whether adding is allowed. Edit stores the
 * entry's ID as touch's selection, and add calls touch.AddAddress; both then navigate to
 * AlarmAddressSettingPage. Delete asks for confirmation, selects the entry and then lets alarm
 * remove it. The list is loaded once, when the page first appears.
 */
namespace Scalable.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using System.Windows.Input;
    using Prism.Navigation;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using Scalable.Models;
    using Xamarin.Forms;
    /// <summary>
    /// アラートメールリスト画面のViewModel
    /// </summary>
    public class AlarmMailListViewModel : ViewModelBase, IFirstAppearingAware
    {
        /// <summary>
        /// 登録できる最大数
        /// </summary>
        private readonly int MaxAddressCount = 5;

        /// <summary>
        /// Prismナビゲーションサービス
        /// </summary>
        private INavigationService navigationService;

        /// <summary>
        /// フォームダイアログ制御
        /// </summary>
        private readonly Services.IFormsDialogService formsDialogService;

        /// <summary>
        /// alarm画面の参照データ
        /// </summary>
        private UserTouch touch;

        /// <summary>
        /// アラート関連
        /// </summary>
        private readonly Alarm alarm;

        /// <summary>
        /// ユーザーアカウント
        /// </summary>
        private readonly UserAccount account;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService">Prismナビゲーションサービス</param>
        /// <param name="formsDialogService">フォームダイアログ制御</param>
        /// <param name="touch">操作データ</param>
        /// <param name="alarm">アラーム情報</param>
        /// <param name="account">UserAccount</param>
        public AlarmMailListViewModel(
            INavigationService navigationService,
            Services.IFormsDialogService formsDialogService,
            UserTouch touch,
            Alarm alarm,
            UserAccount account)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.touch = touch;
            this.alarm = alarm;
            this.account = account;

            // ImmediateScheduler applies each change to MailList at once, on the thread that makes
            // it, and does not pass it to a UI context.
            this.Addresses = alarm.MailList
                .ToReadOnlyReactiveCollection(u => new MailAddressViewModel(u, account), ImmediateScheduler.Instance)
                .AddTo(this.CompositeDisposable);

            // Addressの数を監視
            this.Addresses.ObserveProperty(x => x.Count).Subscribe((int count) =>
            {
                // 登録最大数以下の場合、追加できる
                this.LessThanMaxCount.Value = count < MaxAddressCount;
            });
            // CanAdd is read once here. LessThanMaxCount follows Count through the subscription
            // above: 4 addresses give true and 5 give false.
            this.CanAdd.Value = this.account.AllowChangeAlarm();
            // PerformAdd is enabled only while both flags are true. With five entries, or without
            // permission to change alarms, it stays disabled.
            this.PerformAdd = this.CanAdd.CombineLatest(
                this.LessThanMaxCount,
                (ca, ltmc) => ca && ltmc).ToAsyncReactiveCommand().AddTo(this.CompositeDisposable);

            this.PerformEdit = new AsyncReactiveCommand<MailAddressViewModel>();
            // SetSelectedAddress is awaited before navigating, so the selection is in place when
            // the setting page opens.
            this.PerformEdit.Subscribe(async (x) =>
            {
                // 選択しているメールアドレスIDを設定
                await this.touch.SetSelectedAddress(x.Id);

                await this.navigationService.NavigateAsync("AlarmAddressSettingPage");
            });

            // 新規登録ボタン押下
            this.PerformAdd.Subscribe(async (_) =>
            {
                // メールアドレス追加
                await this.touch.AddAddress();
                // Add opens the same page as edit, after awaiting touch.AddAddress.
                await this.navigationService.NavigateAsync("AlarmAddressSettingPage");
            });

            // Unlike add, delete has no can-execute condition; it asks for confirmation inside
            // DeleteAction.
            this.PerformDelete = new Command((obj) => this.DeleteAction(obj));
        }

        /// <summary>
        /// メール一覧情報
        /// </summary>
        public ReadOnlyObservableCollection<MailAddressViewModel> Addresses { get; }

        /// <summary>
        /// 削除
        /// </summary>
        public ICommand PerformDelete { get; private set; }

        /// <summary>
        /// 編集ボタン
        /// </summary>
        public AsyncReactiveCommand<MailAddressViewModel> PerformEdit { get; private set; }

        /// <summary>
        /// 新規登録ボタン押下
        /// </summary>
        public AsyncReactiveCommand PerformAdd { get; private set; }

        /// <summary>
        /// 新規登録ボタンを押せるかどうか
        /// </summary>
        public ReactiveProperty<bool> CanAdd { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 登録想定数以下かどうか
        /// </summary>
        public ReactiveProperty<bool> LessThanMaxCount { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 画面初回表示
        /// </summary>
        public async void OnFirstAppearing()
        {
            // Mailリスト取得
            await this.formsDialogService.DisplayIndicatorAsync(
                Resx.AppResources.LoadingMessage, this.alarm.LoadAddresses);
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="obj">削除対象</param>
        private async void DeleteAction(object obj)
        {
            // The parameter must be a MailAddressViewModel, or this cast throws. Cancel leaves the
            // selection and the list unchanged. On OK the selection is set first, because
            // DeleteAddress is passed as a method group and gets no target of its own.
            var deleteTarget = (MailAddressViewModel)obj;

            // 削除確認アラートを表示
            if (await this.formsDialogService.DisplayAlertAsync(
                                    Resx.AppResources.Confirm,
                                    Resx.AppResources.DeleteMessage,
                                    Resx.AppResources.OK,
                                    Resx.AppResources.Cancel))
            {
                // 選択したメールアドレスのIDを選択
                await this.touch.SetSelectedAddress(deleteTarget.Id);

                // Screenlineへデータ送信
                await this.formsDialogService.DisplayIndicatorAsync(
                                    Resx.AppResources.LoadingMessage, this.alarm.DeleteAddress);
            }
        }
    }
}
