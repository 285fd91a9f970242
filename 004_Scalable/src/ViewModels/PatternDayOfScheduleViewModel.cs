/*
 * Lets the user set the day of the selected schedule pattern by choosing one of seven check items,
 * Sunday through Saturday, each labeled with the localized short day format. The constructor
 * preselects the item that matches the pattern's current DayOfSchedule. The save command writes
 * the selected item's value back into the pattern and returns to the previous page.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Services;
using Scalable.Models;
using Xamarin.Essentials;

using System.Linq;
using System.Reactive.Linq;

namespace Scalable.ViewModels
{
    public class PatternDayOfScheduleViewModel : ViewModelBase
    {
        public ReactiveCollection<CheckItemViewModel<DayOfSchedule>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<DayOfSchedule>> SelectedItem { get; }

        public AsyncReactiveCommand PerformSave { get; }

        public PatternDayOfScheduleViewModel(INavigationService navigationService, UserTouch touch):base()
        {
            // 編集に使用するSelectDayをIDで登録しておく。
           Items = new ReactiveCollection<CheckItemViewModel<DayOfSchedule>>
            {
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Sunday, DayOfSchedule.Sunday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Monday, DayOfSchedule.Monday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Tuesday, DayOfSchedule.Tuesday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Wednesday, DayOfSchedule.Wednesday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Thursday, DayOfSchedule.Thursday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Friday, DayOfSchedule.Friday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null)),
                new CheckItemViewModel<DayOfSchedule>(DayOfSchedule.Saturday, DayOfSchedule.Saturday.ToString(Resx.AppResources.ShortDayOfWeekFromat, null))
            };

            // First throws if the pattern's DayOfSchedule matches none of the seven item values,
            // so the pattern must hold one of them.
            SelectedItem = touch.ObserveProperty(x => x.SelectedPattern)
                                .Choose(s => s)
                                .Select(s => Items.First(d => d.Value == s.DayOfSchedule))
                                .ToReactiveProperty<CheckItemViewModel<DayOfSchedule>>()
                                .AddTo(CompositeDisposable);

            // This needs SelectedItem to have a value already, which requires SelectedPattern to
            // be set when the page is built; only this starting item is checked here.
            SelectedItem.Value.IsChecked = true;

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async _ =>
            {
                // Only SelectedItem's value is stored; the items' IsChecked states are not read,
                // so whatever sets SelectedItem decides the saved day.
                touch.SelectedPattern.Match(s => s.DayOfSchedule = SelectedItem.Value.Value, () => { });
                await navigationService.GoBackAsync();
            });

        }

    }
}
