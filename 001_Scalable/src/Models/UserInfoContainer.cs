/*
 * Caches the user list from an IUserService and saves, creates or deletes the user selected in
 * UserTouch. LoadUsers fetches only while updateRequired is set. ClearUser empties the list,
 * clears the service cache and sets the flag again. Each successful SaveUserInfo and every
 * DeleteUserInfo ends with ClearUser, so the next load fetches again. The save methods write
 * straight into the selected IUserInfo instance before sending it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Scalable.Services;

namespace Scalable.Models
{
    public class UserInfoContainer : NotificationObject
    {
        /// <summary>
        /// Compared with the upper-cased candidate in CanSaveName, so every casing of this name is
        /// refused.
        /// </summary>
        private static readonly string SuperUsername = "LANTALIA";

        private readonly UserTouch touch;
        private readonly IUserService userService;

        private ObservableCollection<IUserInfo> usersSource;
        /// <summary>
        /// Read-only view over usersSource that is handed to callers. Only this class adds or
        /// removes entries.
        /// </summary>
        private ReadOnlyObservableCollection<IUserInfo> users;
        private bool updateRequired;

        public UserInfoContainer(UserTouch touch, IUserService userService)
        {
            this.touch = touch;
            this.userService = userService;

            this.usersSource = new ObservableCollection<IUserInfo>();
            this.users = new ReadOnlyObservableCollection<IUserInfo>(this.usersSource);
            this.updateRequired = true;
        }

        public ReadOnlyObservableCollection<IUserInfo> Users => this.users;

        public bool UpdateRequired => this.updateRequired;

        public async Task LoadUsers()
        {
            if (!this.updateRequired)
            {
                return;
            }

            this.ClearUser();

            var users = await this.userService.LoadUsers();
            foreach (var user in users)
            {
                this.usersSource.Add(user);
            }

            this.updateRequired = false;
        }

        public bool CanSaveName(string name)
        {
            if (name.ToUpper().Equals(SuperUsername))
            {
                return false;
            }

            // The service check receives the selected user's Id, or an empty Guid when no user is
            // selected.
            return this.touch.SelectedUserInfo.Match(
                info => this.userService.CanSaveName(name, info.Id),
                () => this.userService.CanSaveName(name, default(Guid)));
        }

        public async Task<bool> SaveUserInfo(string name, string password, AccessLevel level, System.Collections.Generic.IEnumerable<UserAccess> accesses)
        {
            var isSaved = true;

            await this.touch.SelectedUserInfo.Match(
                async info =>
                {
                    info.Username = name;
                    info.Password = password;
                    info.Level = level;
                    // Administrators get every listed access with Allow forced to true and the Ids
                    // kept. Other levels keep the accesses as given.
                    info.Accesses = (level.Equals(AccessLevel.Administrators)
                        ? accesses.Select(x => new UserAccess { Id = x.Id, Allow = true }).ToArray()
                        : accesses);

                    // IsUserAdd in UserTouch chooses create or update. Only creation can report
                    // failure, through an empty result. An update counts as saved, and so does
                    // having no user selected. The casts require the selected instance to be a
                    // UserInfo.
                    if (this.touch.IsUserAdd)
                    {
                        var saved = await this.userService.CreateUser((UserInfo)info);
                        isSaved = saved.IsSome;
                    }
                    else
                    {
                        await this.userService.UpdateUser((UserInfo)info);
                    }
                },
                () => Task.FromResult(0));

            if (isSaved)
            {
                this.ClearUser();
            }

            return isSaved;
        }

        public async Task<Option<IUserInfo>> SaveInitialUserInfo(string name, string password, string machineId = null)
        {
            Option<IUserInfo> result = default(Option<IUserInfo>);

            // The level is forced to administrator, and machineId goes to CreateUser. With no
            // selected user, the default Option is returned. The cached list is not cleared here.
            await this.touch.SelectedUserInfo.Match(
                async info =>
                {
                    info.Username = name;
                    info.Password = password;
                    info.Level = AccessLevel.Administrators;

                    result = await this.userService.CreateUser((UserInfo)info, machineId);
                },
                () => Task.FromResult(0));

            return await Task.FromResult(result);
        }

        public async Task DeleteUserInfo()
        {
            await this.touch.SelectedUserInfo.Match(
                info =>
                {
                    // First throws if the selected user is not in the loaded list, before the
                    // service delete starts.
                    var user = this.users.First(a => a.Id == info.Id);
                    this.usersSource.Remove(user);
                    return this.userService.DeleteUserInfo(info.Id);
                },
                () => Task.FromResult(0));

            // Runs after the delete task completes, clearing the list and fetching it again from
            // the service.
            this.ClearUser();
            await this.LoadUsers();
        }

        public void ClearUser()
        {
            this.userService.ClearUserCache();
            this.usersSource.Clear();
            this.updateRequired = true;
        }
    }
}
