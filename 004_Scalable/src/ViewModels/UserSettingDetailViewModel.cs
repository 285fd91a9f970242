/*
 * Edits one user's name, password, level and allowed areas for a detail page. Every user-bound
 * property follows touch.SelectedUserInfo, and each new selection moves the Username, Password,
 * Level and Accesses streams to that user's own change notifications. Accesses is expanded into
 * AccessArea by matching ids against bms.Indoors. The area count, field contents, edit rights and
 * level together enable the save command. Edit commands only open separate editor pages, while
 * saving fills default accesses when needed, stores the values through userInfoContainer under a
 * progress indicator, then goes back or reports a duplicated name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms.Internals;
using Scalable.Resx;
using Scalable.Models;
using Scalable.Drivers;
using Scalable.Extensions;
using Scalable.Services;

namespace Scalable.ViewModels
{
    public class UserSettingDetailViewModel : ViewModelBase
    {
        private readonly INavigationService navigationService;
        private readonly IFormsDialogService formsDialogService;

        private readonly UserSetting userSetting;
        private readonly UserTouch touch;
        private readonly UserInfoContainer userInfoContainer;
        private readonly UserAccount account;
        /// <summary>
        /// Supplies the Indoors list that defines which areas exist; both the AccessArea rebuild
        /// and the default accesses on save iterate it in its own order.
        /// </summary>
        private readonly Bms bms;

        /// <summary>
        /// Set once in the constructor from account.AllowEditUser(); it enables the password edit,
        /// area edit and save commands.
        /// </summary>
        public ReactiveProperty<bool> IsEditable { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Driven only by the AccessArea count subscription, and used as one input of the save
        /// condition.
        /// </summary>
        public ReactiveProperty<bool> AreaSelected { get; } = new ReactiveProperty<bool>();


        public ReactiveProperty<AccessLevel> LoginLevel { get; set; } = new ReactiveProperty<AccessLevel>();

        public UserSettingDetailViewModel(
            INavigationService navigationService,
            IFormsDialogService formsDialogService,
            UserSetting userSetting,
            UserTouch touch,
            UserInfoContainer userInfoContainer,
            UserAccount account,
             Bms bms
            )
        {
            this.navigationService = navigationService;
            this.formsDialogService = formsDialogService;

            this.userSetting = userSetting;
            this.touch = touch;
            this.userInfoContainer = userInfoContainer;
            this.account = account;
            this.bms = bms;

            // Choose drops the empty option, so the property keeps its last selected user; it
            // holds null only until a user is selected.
            this.SelectedUserInfo =
                    touch
                    .ObserveProperty(x => x.SelectedUserInfo)
                    .Choose(s => s)
                    .ToReactiveProperty()
                    .AddTo(CompositeDisposable);

            // Select maps each selected user to a stream of its Username changes, and Switch drops
            // the previous user's stream, so edits to a user that is no longer selected never
            // reach this property. Password, Level and Accesses below are built the same way.
            this.Username =
                    this.SelectedUserInfo
                        .Select(x => x.ObserveProperty(s => s.Username))
                        .Switch()
                        .ToReactiveProperty()
                        .AddTo(CompositeDisposable);

            this.Password =
                    this.SelectedUserInfo
                        .Select(x => x.ObserveProperty(s => s.Password))
                        .Switch()
                        .ToReactiveProperty()
                        .AddTo(CompositeDisposable);
            this.Password
                .Subscribe(a =>
                {
                    // ShowPassword is true only when a non-empty password exists; null and empty
                    // both make it false.
                    this.ShowPassword = !string.IsNullOrEmpty(this.Password.Value);
                });


            this.Level =
                    this.SelectedUserInfo
                        .Select(x => x.ObserveProperty(s => s.Level))
                        .Switch()
                        .ToReactiveProperty()
                        .AddTo(CompositeDisposable);

            this.Accesses =
                    this.SelectedUserInfo
                    .Select(x => x.ObserveProperty(s => s.Accesses))
                    .Switch()
                    .ToReactiveProperty()
                    .AddTo(CompositeDisposable);

            this.AccessArea = new ObservableCollection<AccessAreaViewModel>();
            this.Accesses
                .Subscribe(a =>
                {
                    // The list is rebuilt from scratch on each Accesses change, so its order
                    // always follows bms.Indoors and not the access entries. A null Accesses
                    // counts as empty, an indoor with no entry is left out, and only the first
                    // entry with a matching Id counts. Example: indoors 1, 2, 3 with accesses {1
                    // allow, 3 deny, 1 deny} yields only indoor 1.
                    this.AccessArea.Clear();

                    foreach (var indoor in this.bms.Indoors)
                    {
                        if ((this.Accesses.Value ?? Enumerable.Empty<UserAccess>())
                        .Where(x => x.Id == indoor.Id)
                        .FirstOrDefault()?.Allow ?? false)
                        {
                            this.AccessArea.Add(new AccessAreaViewModel(indoor));
                            
                        }
                    }
                    
                });

            //Reactive Commands
            this.IsEditable.Value = account.AllowEditUser();

            // Mirrors touch.IsUserAdd and enables the name and level commands, so those two can
            // only be opened while a user is being added.
            this.IsUserAdd =
                    touch
                    .ObserveProperty(x => x.IsUserAdd)
                    .ToReactiveProperty()
                    .AddTo(CompositeDisposable);
            this.PerformNameEdit =
                    this.IsUserAdd
                    .ToAsyncReactiveCommand()
                    .AddTo(CompositeDisposable);
            this.PerformNameEdit
                    .Subscribe(async x =>
                    {
                        await navigationService.NavigateAsync("UserNameEditPage");
                    });
            // Password and area edits are enabled by edit rights instead, so they also work for
            // existing users.
            this.PerformPasswordEdit =
                   this.IsEditable
                   .ToAsyncReactiveCommand();
            this.PerformPasswordEdit
                   .Subscribe(async x =>
                   {
                       await navigationService.NavigateAsync("UserPasswordEditPage");
                   });

            this.PerformLevelEdit =
                    this.IsUserAdd
                    .ToAsyncReactiveCommand()
                    .AddTo(CompositeDisposable);
            this.PerformLevelEdit
                    .Subscribe(async x =>
                    {
                        await navigationService.NavigateAsync("UserLevelSettingPage");
                    });
            this.PerformAccessAreaEdit =
                    this.IsEditable
                    .ToAsyncReactiveCommand();
            this.PerformAccessAreaEdit
                    .Subscribe(async x =>
                    {
                        await navigationService.NavigateAsync("UserAccessAreaSettingPage");
                    });

            // ObservableCollection raises PropertyChanged for Count, and ObserveProperty pushes
            // the current count on subscribe, so AreaSelected is set before any change happens.
            this.AccessArea
                .ObserveProperty(x => x.Count)
                .Subscribe(count =>
                {
                    this.AreaSelected.Value = count != 0;
                });

            // Saving needs a non-blank name and password, edit rights, and either the Administrators
            // level or at least one allowed area. For example, a name and password at another
            // level with zero areas leaves Save disabled.
            var canSave =
                 Observable.CombineLatest(
                     this.Username.Select(p => !string.IsNullOrWhiteSpace(p)),
                     this.Password.Select(p => !string.IsNullOrWhiteSpace(p)),
                     this.IsEditable,
                     this.Level.Select(p => p.Equals(AccessLevel.Administrators)),
                     AreaSelected,
                     (n, p, i, l, a) => n && p && i && (l || a));

            this.PerformSave = canSave.ToAsyncReactiveCommand();
            this.PerformSave
                .Subscribe(async x =>
                {
                    // The comparison is by reference, so this branch runs only when Accesses holds
                    // the very instance Enumerable.Empty returns; null or another empty sequence
                    // skips it.
                    if (this.Accesses.Value == Enumerable.Empty<UserAccess>())
                    {
                        // Fills in one entry per indoor so every area is covered. Areas are
                        // allowed only for Administrators; for any other level they are all denied.
                        // Nothing happens when no user is selected.
                        this.touch.SelectedUserInfo.Match
                        (
                            info => 
                            {
                                info.Accesses = this.bms.Indoors
                                .Select(i => new UserAccess
                                {
                                    Id = i.Id,
                                    Allow = this.Level.Value.Equals(AccessLevel.Administrators)
                                })
                                .ToArray();
                            },
                            () => 
                            {
                                return;
                            });
                    }


                    
                    // The indicator shows the saving message while SaveUserInfo runs and hands
                    // back its boolean result; the current Username, Password, Level and Accesses
                    // values are saved together.
                    var resp = await formsDialogService.DisplayIndicatorAsync(AppResources.SavingMessage, async () =>
                    {
                        return await this.userInfoContainer.SaveUserInfo(
                        this.Username.Value,
                        this.Password.Value,
                        this.Level.Value,
                        this.Accesses.Value);
                    });
                   
                    // True returns to the previous page; any false result is reported with the
                    // duplicated-name message and the page stays open.
                    if (resp)
                    {
                        await navigationService.GoBackAsync();
                    }
                    else
                    {
                        await formsDialogService.DisplayAlertAsync("", AppResources.UserNameDuplicatedMessage, AppResources.OK);
                    }

                });
        }

        public ReactiveProperty<bool> IsUserAdd { get; private set; }

        public ReactiveProperty<IUserInfo> SelectedUserInfo { get; set; }

        public ReactiveProperty<string> Username { get; set; }

        public ReactiveProperty<string> Password { get; set; }
        
        private bool showPassword;

        /// <summary>
        /// Written by the Password subscription; SetProperty raises PropertyChanged so bound views
        /// update.
        /// </summary>
        public bool ShowPassword
        {
            get => showPassword;
            set => SetProperty(ref showPassword, value);
        }

        public ReactiveProperty<AccessLevel> Level { get; set; }

        public ReactiveProperty<IEnumerable<UserAccess>> Accesses { get; set; }

        /// <summary>
        /// Holds one AccessAreaViewModel per allowed indoor; its contents are replaced only by the
        /// Accesses subscription.
        /// </summary>
        public ObservableCollection<AccessAreaViewModel> AccessArea { get; private set; }


        private AsyncReactiveCommand performNameEdit;
        public AsyncReactiveCommand PerformNameEdit
        {
            get => performNameEdit;
            set => SetProperty(ref performNameEdit, value);
        }

        private AsyncReactiveCommand performPasswordEdit;
        public AsyncReactiveCommand PerformPasswordEdit
        {
            get => performPasswordEdit;
            set => SetProperty(ref performPasswordEdit, value);
        }

        private AsyncReactiveCommand performLevelEdit;
        public AsyncReactiveCommand PerformLevelEdit
        {
            get => performLevelEdit;
            set => SetProperty(ref performLevelEdit, value);
        }

        public AsyncReactiveCommand PerformAccessAreaEdit { get; }

        public AsyncReactiveCommand PerformSave { get; }
    }
}
