/*
 * List item for a user, or a placeholder row for adding a new user.
 */
using System;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;

namespace Scalable.ViewModels
{
    public class UserViewModel : ViewModelBase
    {
        IUserInfo user;
        UserAccount account;

        /// <summary>
        /// The placeholder has no user or account, so Id and ShowDeleteButton must not be read on
        /// it.
        /// </summary>
        public UserViewModel()
        {
            IsAddItem = true;
        }

        public UserViewModel(IUserInfo user, UserAccount account)
        {
            // A user with an empty username is also treated as the add row, and the user and
            // account are not stored.
            if (user.Username == String.Empty)
            {
                IsAddItem = true;
                return;
            }

            this.user = user;
            this.account = account;

            IsAddItem = false;

            // Username and Level follow later changes to the user and are disposed along with the
            // view model.
            Username = user.ObserveProperty(x => x.Username).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
            Level = user.ObserveProperty(x => x.Level).ToReadOnlyReactiveProperty().AddTo(CompositeDisposable);
        }

        public Guid Id => user.Id;
        public ReactiveProperty<bool> IsAssigned { get; }
        public ReactiveProperty<bool> IsEnabled { get; }
        public ReadOnlyReactiveProperty<String> Username { get; }
        public ReadOnlyReactiveProperty<AccessLevel> Level { get; }
        /// <summary>
        /// A user's own row never offers deletion, because the account's name is compared with the
        /// shown username.
        /// </summary>
        public bool ShowDeleteButton
            => account.AllowDeleteUser() && Device.RuntimePlatform.Equals("Android") && account.Name != Username.Value;
        public bool IsAddItem { get; }
    }

}
