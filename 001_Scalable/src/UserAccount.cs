/*
 * Keeps the current user's login state and credentials and drives login and logout through
 * injected services. Initialize loads stored login information. Login then reuses those stored
 * fields, while LoginNew, AnonymousLogin and GetMachineId take explicit arguments and write them
 * into the account. LoginStatus moves between LoggedIn, LoggedOut and Keep, and CanAutoLogin is
 * true only in Keep. The access level is published through a ReactiveProperty so observers see
 * changes, while the plain properties raise no notifications.
 */
using System;
using System.Linq;
using Reactive.Bindings;
using Scalable.Dtos;
using Scalable.Models;
using Scalable.Services;

namespace Scalable
{
    public class UserAccount : NotificationObject
    {
        private readonly ILoginService loginService;
        private readonly ILogoutService logoutService;
        /// <summary>
        /// Names whose credentials Logout replaces with the values passed to it; for any other
        /// user, Logout leaves Name and Password untouched.
        /// </summary>
        private readonly string[] SuperUsernames = new[] { "TCC", "Integrator" };

        /// <summary>
        /// Starts at AccessLevel.None; only a successful LoginNew, and therefore Login, changes it.
        /// </summary>
        public ReactiveProperty<AccessLevel> Level { get; set; } = new ReactiveProperty<AccessLevel>(AccessLevel.None, ReactivePropertyMode.Default);

        public UserAccount(ILoginService loginService, ILogoutService logoutService)
        {
            this.loginService = loginService;
            this.logoutService = logoutService;
        }

        public void Initialize()
        {
            // Overwrites every stored field except MachineName and Level, which keep their current
            // values; Login later passes MachineName as it stands, null until a LoginNew has
            // succeeded.
            var result = this.loginService.GetLoginInformation();

            Name = result.Username;
            Password = result.Password;
            Address = result.Address;
            MachineId = result.MachineId;
            NetworkArea = result.NetworkArea;
            LoginStatus = result.LoginStatus;
        }

        public string Name { get; private set; }

        public string Password { get; private set; }

        public string Address { get; private set; }

        private string MachineName { get; set; }

        public string MachineId { get; private set; }

        public NetworkArea NetworkArea { get; private set; }

        public LoginStatus LoginStatus { get; private set; }

        /// <summary>
        /// True only after Initialize has read a Keep status or after Leave.
        /// </summary>
        public bool CanAutoLogin => this.LoginStatus == Scalable.LoginStatus.Keep;

        /// <summary>
        /// Reads the reactive level's current value, so it becomes true only after a successful
        /// LoginNew assigns Administrators.
        /// </summary>
        public bool IsAdministrator => Level.Value.Equals(AccessLevel.Administrators);

        public async System.Threading.Tasks.Task<Result<AccessLevel, ConnectionStatus>> Login()
        {
            // new Guid(MachineId) throws if MachineId is null or not a GUID string, e.g. before
            // Initialize or GetMachineId has set it.
            return await this.LoginNew(this.NetworkArea, new Destination(MachineName, new Guid(MachineId), Address), Name, Password);
        }

        public async System.Threading.Tasks.Task<Result<AccessLevel, ConnectionStatus>> LoginNew(NetworkArea area, Destination destination, string username, string password)
        {
            var result = await loginService.Login(area, destination, username, password);

            // On success, every argument is copied into the account and LoginStatus becomes
            // LoggedIn before Level is set, so Level observers already see the new status. On
            // failure only LoginStatus changes, to LoggedOut, and the earlier credentials remain.
            result.Match(
                    level =>
                    {
                        NetworkArea = area;
                        Address = destination.BaseUri;
                        MachineName = destination.MachineName;
                        MachineId = destination.MachineId.ToString();
                        Name = username;
                        Password = password;
                        LoginStatus = Scalable.LoginStatus.LoggedIn;
                        Level.Value = level;
                    },
                    _ =>
                    {
                        LoginStatus = Scalable.LoginStatus.LoggedOut;
                    });

            // The result is returned unchanged, so callers can read the failure's
            // ConnectionStatus.
            return result;
        }

        public async System.Threading.Tasks.Task<string> GetMachineId(Destination destination, string username, string password)
        {
            var id = await loginService.GetMachineId(destination, username, password);

            // Stored without any check, so whatever string the service returns replaces the
            // current MachineId.
            this.MachineId = id;

            return id;

        }

        public async System.Threading.Tasks.Task<Result<AccessLevel, ConnectionStatus>> AnonymousLogin(string baseUri, string username, string password, string machineId)
        {
            var result = await this.loginService.AnonymousLogin(baseUri, username, password, machineId);

            // A successful anonymous login records the credentials, the machine id and the
            // Internet area, but leaves LoginStatus, Address and Level unchanged.
            result.Match(
                    level =>
                    {
                        this.Name = username;
                        this.Password = password;
                        this.MachineId = machineId;
                        this.NetworkArea = NetworkArea.Internet;
                    },
                    _ =>
                    {
                        LoginStatus = Scalable.LoginStatus.LoggedOut;
                    });

            return result;
        }

        public async System.Threading.Tasks.Task Logout(string name = null, string password = null)
        {
            // Contains on a string array compares case-sensitively, so only the exact names match;
            // a null Name simply does not match.
            if (SuperUsernames.Contains(Name))
            {
                Name = name;
                Password = password;
            }
            // The status becomes LoggedOut only after the service call completes; if the call
            // throws, the status stays as it was, but any credential swap above has already
            // happened.
            await logoutService.Logout();
            LoginStatus = Scalable.LoginStatus.LoggedOut;
        }

        public void Leave()
        {
            // Setting Keep here is what makes CanAutoLogin true afterwards.
            logoutService.Leave();
            LoginStatus = Scalable.LoginStatus.Keep;
        }

        public void ResetAutoLogin()
        {
            logoutService.ResetLoginStatus();
            // LoggedOut turns CanAutoLogin off.
            LoginStatus = Scalable.LoginStatus.LoggedOut;
        }
    }
}
