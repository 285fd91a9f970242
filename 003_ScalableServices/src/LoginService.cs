/*
 * Authenticates against a gateway and keeps the last successful login in a local Realm database.
 * GetLoginInformation reads the single account row and creates a logged-out default when there is
 * none. Login and AnonymousLogin both request a token through the authentication client. On
 * success they copy the token and destination into the controller client and start the operation
 * service, but only Login writes the credentials back to Realm. Stored passwords go through the
 * Encrypt and Decrypt helpers with one fixed key, so a value written by one must be read by the
 * other.
 */
using Scalable.Drivers;

namespace Scalable.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Realms;
    using Scalable;
    using Scalable.Dtos;
    using Scalable.Models;

    public class LoginService : ILoginService
    {
        private readonly IControllerClient controller;
        private readonly IAuthenticationClient auth;
        private readonly IRestClient client;
        private readonly IOperationService operationService;
        /// <summary>
        /// Logins with these exact usernames still configure the controller but are never saved to
        /// Realm. Contains compares case-sensitively, so "integrator" in lower case would be saved.
        /// </summary>
        private readonly string[] SuperUsernames = new string[]
        {
            "LANTALIA", "Integrator"
        };

        public LoginService(IControllerClient controller, IAuthenticationClient auth, IRestClient client, IOperationService operationService)
        {
            this.controller = controller;
            this.auth = auth;
            this.client = client;
            this.operationService = operationService;
        }

        /// <summary>
        /// 取得Realm中的使用者資訊(最後登入的資訊)
        /// </summary>
        /// <returns></returns>
        public UserAccountDto GetLoginInformation()
        {
            // 取得保存使用者資訊的物件
            var config = RealmConfiguration.DefaultConfiguration;
            // This sets the schema version on the default configuration object itself, so a later
            // argument-less Realm.GetInstance(), as in Login, uses it too.
            config.SchemaVersion = 4;
            var realm = Realm.GetInstance(config);
            // Only the first RealmAccount row is read or written in this class, so the database is
            // treated as holding one account.
            var setting = realm.All<RealmAccount>().FirstOrDefault();
            if (setting == null)
            {
                realm.Write(() =>
                {
                    // The default row stores an encrypted empty password, so the Decrypt call
                    // below gets Encrypt output and not a raw empty string.
                    setting = realm.Add(new RealmAccount { NetworkArea = (int)NetworkArea.Intranet, Address = "aircon-gateway.example", Username = string.Empty, Password = LoginService.Encrypt(string.Empty), LoginStatus = (int)LoginStatus.LoggedOut });
                });
            }
            return new UserAccountDto
            {
                NetworkArea = (NetworkArea)setting.NetworkArea,
                Address = setting.Address,
                MachineId = setting.MachineId,
                Username = setting.Username,
                Password = LoginService.Decrypt(setting.Password),
                LoginStatus = (LoginStatus)setting.LoginStatus
            };
        }

        public async Task<Result<AccessLevel, ConnectionStatus>> Login(NetworkArea networkArea, Destination destination, string username, string password)
        {
            var result = await this.auth.GetTokenAsync(destination.BaseUri, username, password, destination.MachineId.ToString(), isAnonymous: false).ConfigureAwait(false);

            //update user data
            if (result.IsPass && !SuperUsernames.Contains(username))
            {
                var realm = Realm.GetInstance();
                realm.Write(() =>
                {
                    // First throws when the table is empty, so this relies on GetLoginInformation
                    // having created the account row earlier.
                    var setting = realm.All<RealmAccount>().First();
                    setting.NetworkArea = (int)networkArea;
                    setting.Address = destination.BaseUri;
                    setting.MachineId = destination.MachineId.ToString();
                    setting.Username = username;
                    setting.Password = LoginService.Encrypt(password);
                    // Always Keep here because this block only runs when the login passed.
                    setting.LoginStatus = result.IsPass ? (int)LoginStatus.Keep : (int)LoginStatus.LoggedOut;
                });
            }
            
            // On success the token's roles become the passing AccessLevel result and the
            // controller is pointed at this destination. On failure the ConnectionStatus is passed
            // through unchanged.
            var login_status = await result.Match<Task<Result<AccessLevel, ConnectionStatus>>>(
                                token => {
                                    this.controller.Address = destination.BaseUri;
                                    this.controller.DeviceId = destination.MachineId.ToString();
                                    this.controller.Token = token;
                                    this.controller.Version = token.Version;
                                    this.controller.Building = token.Building;
                                    return Task.FromResult<Result<AccessLevel, ConnectionStatus>>(Result.Pass(token.Roles));
                                },
                                status => Task.FromResult<Result<AccessLevel, ConnectionStatus>>(Result.Fail(status)));

            // Only a passing result starts the operation service (hub subscription and
            // connection). A failed login leaves the service as it was.
            login_status.Match(
                _ => {
                    this.operationService.Start();
                },
                _ => { });

            return login_status;
        }

        /// <summary>
        /// Anonymous login sends no machine id in the token request and never touches Realm. The
        /// optional machineId is only copied into the controller, so it can be null. Version and
        /// Building are not set, so they keep whatever an earlier login left.
        /// </summary>
        public async Task<Result<AccessLevel, ConnectionStatus>> AnonymousLogin(string baseUri, string username, string password, string machineId = null)
        {
            var result = await this.auth.GetTokenAsync(baseUri, username, password, isAnonymous: true).ConfigureAwait(false);

            var login_status = await result.Match<Task<Result<AccessLevel, ConnectionStatus>>>(
                                                token => {
                                                    this.controller.Token = token;
                                                    this.controller.DeviceId = machineId;
                                                    this.controller.Address = baseUri;
                                                    return Task.FromResult<Result<AccessLevel, ConnectionStatus>>(Result.Pass(token.Roles));
                                                },
                                                status => Task.FromResult<Result<AccessLevel, ConnectionStatus>>(Result.Fail(status)));


            login_status.Match(
                _ => {
                    this.operationService.Start();
                },
                _ => { });

            return login_status;
        }

        public async Task<string> GetMachineId(Destination destination, string username, string password)
        {
            // A full token is requested only to read its MachineId. A failed request yields an
            // empty string and the controller is left unchanged.
            var result = await this.auth.GetTokenAsync(destination.BaseUri, username, password, destination.MachineId.ToString(), false).ConfigureAwait(false);
            return await result.Match(
                                token => Task.FromResult<string>(token.MachineId),
                                message => Task.FromResult<string>(string.Empty));
        }

        /// <summary>
        /// Uses the same key as Encrypt. A password stored under any other key would not
        /// round-trip.
        /// </summary>
        private static string Decrypt(string password)
        {
            var pw = new RijndaelService();

            return pw.Decrypt(password, "ENCRYPTION_KEY_PLACEHOLDER");
        }

        private static string Encrypt(string password)
        {
            var pw = new RijndaelService();

            return pw.Encrypt(password, "ENCRYPTION_KEY_PLACEHOLDER");
        }
    }
}
