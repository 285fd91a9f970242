/*
 * Obtains an access token with an OAuth2 password-grant POST to the "Token" endpoint and reports
 * the outcome as a Result of AccessToken or ConnectionStatus. GetTokenAsync retries only timeouts.
 * TryGetTokenAsync makes one attempt with a fresh CompressionHttpClient: it sets the base address
 * and the optional headers, posts the form and parses the JSON reply. Error bodies are classified
 * by ResponceAnalysis, a timeout maps to NotConnect and any other failure to NotFound, so request
 * failures never escape as exceptions.
 */
using Newtonsoft.Json;
using Scalable.Logs;
using Scalable.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public class OAuth : IAuthenticationClient
    {
        /// <summary>
        /// Replaced by a new CompressionHttpClient on every attempt, so the requests use that
        /// instance's default 100 s timeout rather than the 10 s set in the constructor.
        /// </summary>
        private HttpClient client;
        private readonly int RetryCount = 3;

        /// <summary>
        /// With no scheme in the address, true selects https and false selects http.
        /// </summary>
        public bool IsSecure { get; set; } = true;
        public OAuth(CompressionHttpClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            this.client = client;
            this.client.Timeout = TimeSpan.FromSeconds(10);
        }
        public async Task<Result<AccessToken, ConnectionStatus>> GetTokenAsync(string address, string username, string password, string machineId = null, bool isAnonymous = false)
        {
            var _ = new TaskCanceledException().Message;

            // Holds the last attempt's result, e.g. timeout, timeout, then invalid_grant ends on
            // the third try with NotFound, and three timeouts return NotConnect.
            Result<AccessToken, ConnectionStatus> result = null;

            // With RetryCount 3, up to three attempts are made. The loop stops at the first
            // success or at any failure other than a timeout (NotConnect).
            int count = 1;
            while (count <= RetryCount)
            {
                result = await TryGetTokenAsync(address, username, password, machineId, isAnonymous);
                // A success maps to Connect, so it also ends the loop.
                if (result.GetFailOr(ConnectionStatus.Connect) != ConnectionStatus.NotConnect) { break; }

                count++;
            }

            return result;
        }

        private async Task<Result<AccessToken, ConnectionStatus>> TryGetTokenAsync(string address, string username, string password, string machineId = null, bool isAnonymous = false)
        {
            try
            {
                // A new client per attempt, so headers added below never pile up from earlier
                // attempts.
                client = new CompressionHttpClient();
                if (UrlUtility.HasScheme(address))
                {
                    client.BaseAddress = new Uri(address);
                }
                else
                {
                    client.BaseAddress = new Uri((IsSecure ? "https" : "http") + "://" + address);
                }

                if (!string.IsNullOrEmpty(machineId))
                {
                    // The machine header is sent only when machineId is non-empty.
                    client.DefaultRequestHeaders.Add("x-machine-id", machineId);
                }

                if (isAnonymous)
                {
                    client.DefaultRequestHeaders.Add("x-anonymous-auth", "apps");
                }

                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", username },
                    { "password", password },
                });

                var response = await client.PostAsync("Token", content);

                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.FetchAsStringAsync();
                    // The error body is read with the same gzip-aware fetch and mapped to a
                    // status, without a retry.
                    return Result.Fail(ResponceAnalysis(error));
                }

                var value = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(value))
                {
                    return Result.Fail(ConnectionStatus.NotFound);
                }

                // roles is read into the AccessLevel enum, and the token's scheme comes from
                // token_type.
                var definition = new { access_token = string.Empty, token_type = string.Empty, id = string.Empty, roles = AccessLevel.None, version = string.Empty, building = string.Empty, machine_id = string.Empty, }; //expires_in, expires
                var model = JsonConvert.DeserializeAnonymousType(value, definition);
                if (model == null)
                {
                    return Result.Fail(ConnectionStatus.NotFound);
                }

                return Result.Pass(new AccessToken(model.access_token, model.token_type, model.id, model.roles, model.version, model.building, model.machine_id));
            }
            catch (HttpRequestException exception)
            {
                Log.Trace(exception);

                // Network-level failures, such as a refused connection, map to NotFound and are
                // not retried.
                return Result.Fail(ConnectionStatus.NotFound);
            }
            catch (TaskCanceledException exception)
            {
                Log.Trace(exception);

                // HttpClient reports a timeout as TaskCanceledException; this NotConnect is the
                // only status that GetTokenAsync retries.
                return Result.Fail(ConnectionStatus.NotConnect);
            }
            catch (Exception exception)
            {
                Log.Trace(exception);

                return Result.Fail(ConnectionStatus.NotFound);
            }
            finally
            {
                // The headers are removed whether or not they were added; removing an absent
                // header is harmless.
                client.DefaultRequestHeaders.Remove("x-machine-id");
                client.DefaultRequestHeaders.Remove("x-anonymous-auth");
            }
        }

        /// <summary>
        /// Reads an OAuth2 error body and uses only its error field. A non-JSON body makes the
        /// parser throw, and the general catch in TryGetTokenAsync then returns NotFound.
        /// </summary>
        private ConnectionStatus ResponceAnalysis(string value)
        {
            var definition = new { error = string.Empty, error_description = string.Empty };
            var model = JsonConvert.DeserializeAnonymousType(value, definition);
            if (model == null)
            {
                return ConnectionStatus.NotFound;
            }

            // Lower-casing makes the match case-insensitive, e.g. "INVALID_GRANT" still maps to
            // NotFound.
            switch (model.error.ToLowerInvariant())
            {
                // invalid_grant is the OAuth2 code for rejected credentials; it maps to NotFound.
                case "invalid_grant":
                    return ConnectionStatus.NotFound;
                case "server_error":
                    // Only server_error is mapped to ServerError; every other error code maps to
                    // NotFound.
                    return ConnectionStatus.ServerError;
                default:
                    return ConnectionStatus.NotFound;
            }
        }
    }
}
