/*
 * Ends a session at one of three levels. Logout stops the operation service, marks the stored
 * account as logged out and clears the cached user, alarm and indoor data. Leave only stops the
 * operation service, and ResetLoginStatus only rewrites the stored status.
 */
namespace Scalable.Services
{
    using System.Linq;
    using System.Threading.Tasks;
    using Realms;
    using Scalable.Models;

    public class LogoutService : ILogoutService
    {
        private readonly IOperationService operationService;
        private readonly UserInfoContainer userInfoContainer;
        private readonly Bms bms;
        private readonly Alarm alarm;

        public LogoutService(IOperationService operationService, UserInfoContainer userInfoContainer, Bms bms, Alarm alarm)
        {
            this.operationService = operationService;
            this.userInfoContainer = userInfoContainer;
            this.bms = bms;
            this.alarm = alarm;
        }

        public async Task Logout()
        {
            await operationService.Stop();

            var realm = Realm.GetInstance();
            realm.Write(() => {
                // As in Login, this needs the account row to exist, because First throws on an
                // empty table.
                var setting = realm.All<RealmAccount>().First();
                setting.LoginStatus = (int)LoginStatus.LoggedOut;
            });

            ClearCache();
        }

        /// <summary>
        /// Leave does not write LoginStatus, so a Keep value stored at login survives it.
        /// </summary>
        public async Task Leave()
        {
            await operationService.Stop();
        }

        public void ResetLoginStatus()
        {
            var realm = Realm.GetInstance();
            realm.Write(() =>
            {
                var setting = realm.All<RealmAccount>().First();
                setting.LoginStatus = (int)LoginStatus.LoggedOut;
            });
        }

        private void ClearCache()
        {
            this.userInfoContainer.ClearUser();
            this.alarm.ClearCache();
            this.bms.ClearIndoor();
        }
    }
}
