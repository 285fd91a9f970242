/*
 * Lets the user choose an access level for the selected user from two check items, Administrators
 * and Users. The selected item is taken from the level of touch.SelectedUserInfo. Save copies that
 * item's level back onto the same user object and then navigates back. Back leaves the user
 * unchanged.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Xamarin.Forms;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using Scalable.Extensions;
using Scalable.Services;
using Scalable.Resx;
using Scalable.Models;
using Prism.Navigation;

namespace Scalable.ViewModels
{
    public class UserLevelSettingViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserTouch touch;

        public UserLevelSettingViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch, UserSetting userSetting)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.touch = touch;

            // Both items start unchecked with empty labels; the matching below goes by Value, so
            // their order here matters only for display.
            this.Items = new ReactiveCollection<CheckItemViewModel<AccessLevel>> {
                new CheckItemViewModel<AccessLevel>(AccessLevel.Administrators, "", false),
                new CheckItemViewModel<AccessLevel>(AccessLevel.Users, "", false)
            };

            // Maps the selected user's Level to the item with the same Value; First throws if a
            // level has no item in Items, so a new AccessLevel needs its own item here.
            this.SelectedItem = touch.ObserveProperty(x => x.SelectedUserInfo)
                .Choose(s => s)
                .Select(s => Items.First(d => d.Value == s.Level))
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            // Reads SelectedItem.Value right after construction, so a selected user must already
            // be present when this view model is built.
            this.SelectedItem.Value.IsChecked = true;

            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async a =>
            {
                await navigationService.GoBackAsync();
            });

            PerformSave = new AsyncReactiveCommand();
            PerformSave.Subscribe(async a =>
            {

                // The level is written only when a user is selected; with none, nothing changes
                // but the page still goes back.
                touch.SelectedUserInfo.Match(info =>
                {
                    info.Level = SelectedItem.Value.Value;
                }, () =>
                {

                });

                await navigationService.GoBackAsync();
            });
        }

        public ReactiveCollection<CheckItemViewModel<AccessLevel>> Items { get; }

        public ReactiveProperty<CheckItemViewModel<AccessLevel>> SelectedItem { get; }

        public AsyncReactiveCommand PerformBack { get; private set; }

        public AsyncReactiveCommand PerformSave { get; private set; }

        public ReactiveProperty<bool> Administrators { get; }

        public ReactiveProperty<bool> User { get; }
    }
}
