/*
 * Tests LoginService against a local TestHttpServer that answers every request with fixed token
 * JSON. Each call to Create points Realm at a new temporary folder, so every test gets its own
 * database. It also builds one SimpleControllerClient that fills two of LoginService's
 * dependencies, and a StartCounter that records how often operation is started. The first test
 * checks the path from LoggedOut, through a successful login that stores the credentials, back to
 * LoggedOut after LogoutService.ResetLoginStatus. The second test checks that a rejected login and
 * an Integrator login leave the stored record empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Realms;
using Scalable.Drivers;
using Scalable.Dtos;
using Scalable.Models;
using Scalable.Services;
using Scalable.Tests.Support;
using Xunit;

namespace Scalable.Tests
{
    public class LoginServiceTests
    {
        /// <summary>
        /// Every member is a no-op returning empty or None, except Start, which increments Started.
        /// This lets the tests count exactly how many times LoginService starts operation.
        /// </summary>
        private sealed class StartCounter : IOperationService
        {
            public int Started;
            public Task Start() { Started++; return Task.CompletedTask; }
            public Task Stop() => Task.CompletedTask;
            public Task<Option<IIndoorUnit>> GetIndoor(int id) => Task.FromResult(Option<IIndoorUnit>.None);
            public Task<IEnumerable<IIndoorUnit>> LoadIndoors() => Task.FromResult<IEnumerable<IIndoorUnit>>(new IIndoorUnit[0]);
            public Task Refresh(IIndoorUnit indoor) => Task.CompletedTask;
            public Task SendOperation(AcUnitDto dto) => Task.CompletedTask;
        }

        private static (LoginService, SimpleControllerClient, StartCounter) Create()
        {
            // A fresh Guid folder is set before any service is built, so a database from another
            // test or run cannot leak into this one.
            RealmConfiguration.DefaultFolder = Path.Combine(Path.GetTempPath(), "scalable-tests", Guid.NewGuid().ToString("N"));
            var controller = new SimpleControllerClient(new RetryClient(new CompressionHttpClient()), new HubClient(), new DownloadClient(new CompressionHttpClient()));
            var operation = new StartCounter();
            // The same controller instance is passed as the first and third argument. Because of
            // this, the Building set during login can be read back from the returned controller.
            return (new LoginService(controller, new OAuth(new CompressionHttpClient()), controller, operation), controller, operation);
        }

        [Fact]
        public async Task ALoginIsStoredWithItsPasswordAndKeptForAutoLoginUntilLogout()
        {
            using var server = new TestHttpServer((req, body) => (200,
                "{\"access_token\":\"t\",\"token_type\":\"bearer\",\"id\":\"1\",\"roles\":2,\"version\":\"1.0.0\",\"building\":\"Hall\",\"machine_id\":\"m\"}"));
            var (login, controller, operation) = Create();
            Assert.Equal(LoginStatus.LoggedOut, login.GetLoginInformation().LoginStatus);

            var result = await login.Login(NetworkArea.Intranet, new Destination(server.Address), "tanaka01", "pass1234");

            Assert.True(result.IsPass);
            Assert.Equal(1, operation.Started);
            Assert.Equal("Hall", controller.Building);
            var stored = login.GetLoginInformation();
            Assert.Equal("tanaka01", stored.Username);
            Assert.Equal("pass1234", stored.Password);
            Assert.Equal(LoginStatus.Keep, stored.LoginStatus);
            // GetLoginInformation hands the password back, but the raw Realm file is read here to
            // show that the plain password text is not written into it.
            var file = File.ReadAllText(RealmConfiguration.DefaultConfiguration.DatabasePath);
            Assert.DoesNotContain("pass1234", file);

            // Only the operation service is given; ResetLoginStatus on its own is enough to bring
            // the stored status back to LoggedOut.
            new LogoutService(operation, null, null, null).ResetLoginStatus();

            Assert.Equal(LoginStatus.LoggedOut, login.GetLoginInformation().LoginStatus);
        }

        [Fact]
        public async Task AFailedOrSuperUserLoginLeavesTheStoredLoginAlone()
        {
            // The response depends on the request body: a body containing "wrong" gets a 400
            // invalid_grant error, and anything else gets a success carrying roles 3.
            using var server = new TestHttpServer((req, body) => body.Contains("wrong")
                ? (400, "{\"error\":\"invalid_grant\",\"error_description\":\"x\"}")
                : (200, "{\"access_token\":\"t\",\"token_type\":\"bearer\",\"id\":\"1\",\"roles\":3,\"version\":\"1.0.0\",\"building\":\"Hall\",\"machine_id\":\"m\"}"));
            var (login, _, operation) = Create();
            login.GetLoginInformation();

            var failed = await login.Login(NetworkArea.Intranet, new Destination(server.Address), "tanaka01", "wrong");
            var super = await login.Login(NetworkArea.Intranet, new Destination(server.Address), "Integrator", "pass1234");

            Assert.True(failed.IsFail);
            Assert.Equal(AccessLevel.Integrator, super.GetOr(AccessLevel.None));
            // Only one of the two logins started operation, and the failed one returned IsFail.
            Assert.Equal(1, operation.Started);
            var stored = login.GetLoginInformation();
            // Neither login wrote the stored record, so the username is still empty and the status
            // is still LoggedOut.
            Assert.Equal(string.Empty, stored.Username);
            Assert.Equal(LoginStatus.LoggedOut, stored.LoginStatus);
        }
    }
}
