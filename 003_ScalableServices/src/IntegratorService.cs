/*
 * Registers a new user for the account's machine. On the intranet, or when the first save fails,
 * the result of that save is final. On the internet, the machine must appear in the user's device
 * list and an anonymous login to its base URI must succeed. After that the user info is saved a
 * second time, and that save decides the result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Scalable.Models;
using Scalable.Services;

namespace Scalable.Services
{
    public class IntegratorService
    {
        private DetectionServiceFactory detectionServiceFactory;
        private UserInfoContainer userInfoContainer;
        private UserAccount account;
        /// <summary>
        /// ユーザインテグレータサービス
        /// </summary>
        public IntegratorService(DetectionServiceFactory detectionServiceFactory, UserInfoContainer userInfoContainer, UserAccount account)
        {
            this.detectionServiceFactory = detectionServiceFactory;
            this.userInfoContainer = userInfoContainer;
            this.account = account;
        }
        /// <summary>
        /// ユーザインテグレータサービス
        /// </summary>
        public async Task<bool> CreateUser(string username, string password)
        {
            var machineId = this.account.MachineId;
            var userInfoResult = await this.userInfoContainer.SaveInitialUserInfo(username, password, machineId);
            var createUserResult = userInfoResult.IsSome;
            // Stops after the first save when on the intranet or when that save failed.
            if (this.account.NetworkArea == NetworkArea.Intranet || !createUserResult) {
                return createUserResult;
            }

            var detection = this.detectionServiceFactory.Create(NetworkArea.Internet);
            var addressesResult = await detection.GetAddresses(username, password);
            // A failed lookup becomes an empty array, so a missing device and a failed login both
            // end in false.
            var destination = addressesResult.GetOr(new Destination[0]).FirstOrDefault(x => x.MachineId == new Guid(machineId));
            if (destination == null) {
                return false;
            }
            var loginResult = await this.account.AnonymousLogin(destination.BaseUri, username, password, machineId);
            if (loginResult.IsFail) {
                return false;
            }
            // Saved again after the login; only this second outcome is returned.
            userInfoResult = await this.userInfoContainer.SaveInitialUserInfo(username, password, machineId);

            return userInfoResult.IsSome;
        }
    }
}
