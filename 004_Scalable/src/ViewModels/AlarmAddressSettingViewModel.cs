/*
 * Edits one alert mail address: the input starts from the entry selected in touch, and saving
 * checks the text, writes it back and stores it through alarm. Address is fed from
 * touch.SelectedMail, and PerformSave is enabled only while Address is not blank. The save handler
 * runs in a fixed order: format check, duplicate check, update of the selected entry, storing
 * behind a loading indicator, then going back. If either check fails, an alert is shown and the
 * handler stops before anything is changed.
 */
namespace Scalable.ViewModels
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Text.RegularExpressions;
    using Prism.Navigation;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using Scalable.Extensions;
    using Scalable.Models;
    using Scalable.Resx;
    using Xamarin.Forms;
    /// <summary>
    /// アラートメールアドレス画面のViewModel
    /// </summary>
    public class AlarmAddressSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面遷移
        /// </summary>
        private readonly INavigationService navigationService;

        /// <summary>
        /// ダイアログ
        /// </summary>
        private readonly Services.IFormsDialogService formsDialogService;

        /// <summary>
        /// UserTouch
        /// </summary>
        private readonly UserTouch touch;

        /// <summary>
        /// Alarm情報
        /// </summary>
        private readonly Alarm alarm;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="navigationService">画面遷移</param>
        /// <param name="formsDialogService">ダイアログ</param>
        /// <param name="touch">UserTouch</param>
        /// <param name="alarm">Alarm情報</param>
        public AlarmAddressSettingViewModel(INavigationService navigationService,
                                         Services.IFormsDialogService formsDialogService,
                                         UserTouch touch,
                                         Alarm alarm)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.alarm = alarm;
            this.touch = touch;

            // Each change of touch.SelectedMail goes through Choose and is mapped to that entry's
            // Address, so a new selection replaces the text in the input.
            this.Address = this.touch
                         .ObserveProperty(x => x.SelectedMail)
                         .Choose(s => s)
                         .Select(s => s.Address)
                         .ToReactiveProperty()
                         .AddTo(this.CompositeDisposable);

            // 戻るボタン押下
            this.PerformBack = new AsyncReactiveCommand();
            // Going back writes nothing to the selected entry and saves nothing, so the edit is
            // discarded.
            this.PerformBack.Subscribe(async (obj) =>
            {
                await this.navigationService.GoBackAsync();
            });

            // 決定ボタンが押下できるかどうか
            var hasAddress = this.Address.Select(n => !string.IsNullOrWhiteSpace(n));
            // The text must start with a letter, digit, underscore or hyphen, so it cannot start
            // with a dot. Then come more such characters or dots, an at sign, one or more labels
            // each ending in a dot, and a final label. A domain with no dot, or any space, fails.
            var pattern = @"^[A-Za-z0-9_\-][A-Za-z0-9_\.\-]*@([A-Za-z0-9_\-]+\.)+[A-Za-z0-9_\-]+$";
            var regex = new Regex(pattern);
            // Only blank input disables the button, including input that is all whitespace; format
            // errors are reported after the button is pressed.
            this.PerformSave = new AsyncReactiveCommand(canExecuteSource: hasAddress);

            // 決定ボタン押下
            this.PerformSave.Subscribe(async (obj) =>
            {
                // メールアドレス入力チェック
                if (!regex.IsMatch(this.Address.Value))
                {
                    // Wrong format: the alert is shown and the handler returns, so the selected
                    // entry and the stored data stay as they were.
                    await this.formsDialogService.DisplayAlertAsync(
                        string.Empty, AppResources.AlarmMailInvalidErrorMessage, AppResources.OK);
                    return;
                }

                // メールアドレス重複チェック
                if (!this.alarm.CanSaveAddress(this.Address.Value))
                {
                    // alarm.CanSaveAddress rejected the text as a duplicate, so the handler stops
                    // in the same way.
                    await this.formsDialogService.DisplayAlertAsync(
                        string.Empty, AppResources.AlarmMailDupulicateedErrorMessage, AppResources.OK);
                    return;
                }

                // 選択しているメールアドレスを編集
                this.touch.SelectedMail.Match(
                    (u) =>
                    {
                        // The in-memory entry changes before SaveAddress runs; with nothing
                        // selected this step does nothing.
                        u.Address = this.Address.Value;
                    },
                    () =>
                    {
                    });

                // 保存処理開始
                await this.formsDialogService.DisplayIndicatorAsync(
                    AppResources.LoadingMessage,
                    async () =>
                    {
                        // 保存
                        await this.alarm.SaveAddress(this.Address.Value);
                    });

                // This runs only after the indicator's save has been awaited.
                await this.navigationService.GoBackAsync();
            });
        }

        #region "Properties"

        /// <summary>
        /// アドレス
        /// </summary>
        public ReactiveProperty<string> Address { get; }

        #endregion

        #region "Command"

        /// <summary>
        /// 戻るボタン押下コマンド
        /// </summary>
        public AsyncReactiveCommand PerformBack { get; private set; }

        /// <summary>
        /// 決定ボタン押下コマンド
        /// </summary>
        public AsyncReactiveCommand PerformSave { get; private set; }

        #endregion
    }
}
