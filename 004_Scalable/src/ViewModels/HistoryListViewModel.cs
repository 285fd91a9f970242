/*
 * Lists alarm histories and opens the detail page for one of them. Items mirrors Alarm.Histories,
 * which OnFirstAppearing fills by running alarm.Load behind a loading indicator. Choosing an item
 * stores its number in UserTouch, whose SelectedHistory the detail view model observes, and then
 * pushes the detail page.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class HistoryListViewModel : ViewModelBase, IFirstAppearingAware
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;

        private readonly Alarm alarm;
        private readonly UserTouch touch;

        public HistoryListViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,
            Alarm alarm,
            UserTouch touch)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.alarm = alarm;
            this.touch = touch;

            // Select is deferred, so each enumeration of the sequence creates fresh
            // HistoryItemViewModel wrappers.
            Items = this.alarm.ObserveProperty(x => x.Histories)
                .Select(hs => hs.Select(h => new HistoryItemViewModel(h)))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            PerformDisplayDetail = new AsyncReactiveCommand<HistoryItemViewModel>();
            PerformDisplayDetail.Subscribe(async x =>
            {
                // The selection is stored before navigating so the detail page finds it; the
                // relative page name pushes onto the stack instead of resetting it.
                await this.touch.SetSelectHistory(x.No);
                await this.navigationService.NavigateAsync("HistoryDetailPage");
            });
        }

        public ReactiveProperty<System.Collections.Generic.IEnumerable<HistoryItemViewModel>> Items { get; }

        public AsyncReactiveCommand<HistoryItemViewModel> PerformDisplayDetail { get; }

        /// <summary>
        /// 画面遷移時
        /// </summary>
        public async void OnFirstAppearing()
        {
            // 通知一覧の取得
            await formsDialogService.DisplayIndicatorAsync(AppResources.LoadingMessage, alarm.Load);
        }
    }
}
