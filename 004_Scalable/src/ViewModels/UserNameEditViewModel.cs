/*
 * Edits the selected user's name. Username starts as a copy of that user's name and changes only
 * locally until Save. Save is enabled while the text passes CheckValidUsername. It shows an alert
 * for any name that userInfoContainer says cannot be saved; otherwise it writes the name onto the
 * user and goes back.
 */
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Scalable.Extensions;
using Scalable.Models;
using Scalable.Resx;
using Scalable.Services;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Unity;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    public class UserNameEditViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;
        private readonly UserTouch touch;
        private readonly UserInfoContainer userInfoContainer;

        public UserNameEditViewModel(INavigationService navigationService, IFormsDialogService formsDialogService, UserTouch touch, UserInfoContainer userInfoContainer)
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;
            this.userInfoContainer = userInfoContainer;
            this.touch = touch;

            this.Username = touch.ObserveProperty(x => x.SelectedUserInfo)
                .Choose(s => s)
                .Select(s => s.Username)
                .ToReactiveProperty()
                .AddTo(CompositeDisposable);

            PerformBack = new AsyncReactiveCommand();
            PerformBack.Subscribe(async a =>
            {
                await navigationService.GoBackAsync();
            });

            // Every change to Username is checked again, so an invalid name disables Save before
            // the duplicate check can run.
            var isExecute = this.Username
                .Select(n => UserInfo.CheckValidUsername(n));

            PerformSave = new AsyncReactiveCommand(isExecute);
            PerformSave.Subscribe(async a =>
            {
                // On a rejected name the alert is shown and the page stays open with the typed
                // text kept; the user object is not changed.
                if (!userInfoContainer.CanSaveName(Username.Value))
                {
                    await formsDialogService.DisplayAlertAsync("", AppResources.UserNameDuplicatedMessage, AppResources.OK);
                    return;
                }

                // With no selected user the name is dropped silently, but the page still navigates
                // back.
                touch.SelectedUserInfo.Match(info =>
                {
                    info.Username = Username.Value;
                }, () =>
                {

                });

                await navigationService.GoBackAsync();
            });
        }

        public ReactiveProperty<string> Username { get; }

        public AsyncReactiveCommand PerformBack { get; private set; }

        public AsyncReactiveCommand PerformSave { get; private set; }

        /// <summary>
        /// Passes UserInfo's length limit through so the view can bind to it.
        /// </summary>
        public int MaximumUsername => UserInfo.MaximumUsername();
    }
}
