/*
 * Sends JSON requests through one HttpClient to a base address ending in "/api/v1/", and turns
 * each outcome into an Option, a Result or nothing. Each property setter writes straight into the
 * HttpClient: Address and IsSecure rebuild BaseAddress, Token sets the Authorization header,
 * DeviceId replaces the x-machine-id header, and Timeout sets the client timeout. Most request
 * methods log the call, throw on a non-success status, read the body as text and deserialize it.
 * Every catch goes through OnError, which logs and raises Error, so callers see a failure both as
 * an empty result and through that event.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using Scalable.Logs;
using Scalable.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Scalable.Drivers
{
    public class RestClient : IRestClient
    {
        private HttpClient client;
        private string address;
        private AccessToken token;
        private string deviceId;
        private double timeout;
        private bool isSecure;

        public RestClient(CompressionHttpClient client)
        {
            // A null client fails here rather than at the first request; nothing else is set up,
            // so BaseAddress stays unset until Address is assigned.
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            this.client = client;
        }

        public HttpClient Client { get { return client; } }

        public string Address
        {
            get { return address; }

            set
            {
                // Assigning the same text does nothing, so the base address is only rebuilt when
                // the value changes.
                if (address != value)
                {
                    address = value;
                    UpdateBaseAddress();
                }
            }
        }

        public AccessToken Token
        {
            get { return token; }

            set
            {
                if (token != value)
                {
                    token = value;
                    // Token must not be null when it changes, because the header is built from its
                    // Scheme and Key.
                    Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Token.Scheme, Token.Key);
                }
            }
        }

        public string DeviceId
        {
            get { return deviceId; }

            set
            {
                if (deviceId != value)
                {
                    deviceId = value;
                    // DefaultRequestHeaders.Add appends a value instead of replacing it, so the
                    // old id is removed first; without that, requests would carry both the old and
                    // the new id.
                    Client.DefaultRequestHeaders.Remove("x-machine-id");
                    Client.DefaultRequestHeaders.Add("x-machine-id", DeviceId);
                }
            }
        }

        public double Timeout
        {
            get { return timeout; }

            set
            {
                if (timeout != value)
                {
                    timeout = value;
                    Client.Timeout = TimeSpan.FromSeconds(value);
                }
            }
        }

        public bool IsSecure
        {
            get { return isSecure; }

            set
            {
                if (isSecure != value)
                {
                    isSecure = value;
                    UpdateBaseAddress();
                }
            }
        }

        private void UpdateBaseAddress()
        {
            if (Address.HasScheme())
            {
                Client.BaseAddress = new Uri(Address + "/api/v1/");
            }
            else
            {
                Client.BaseAddress = new Uri((IsSecure ? "https" : "http") + "://" + Address + "/api/v1/");
            }
        }

        public event Action<Exception> Error;

        /// <summary>
        /// Gives Some with the deserialized body. Gives None for a non-success status, a blank
        /// body, a network or timeout error, or JSON that cannot be read. Only the error cases
        /// reach Error; a blank body returns None silently. A body of the literal null is not blank
        /// and becomes Some of default(TResult).
        /// </summary>
        public virtual async Task<Option<TResult>> GetAsync<TResult>(string requestString)
        {
            try
            {
                Log.Trace("GET " + Address + "/" + requestString);
                var response = await Client.GetAsync(requestString).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    // The message carries only the numeric code, so 404 becomes "404"; throwing
                    // sends it to the shared catch, where Error handlers see it.
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Option.None;
                }
                // Replies are read with Json.NET defaults, not CreateJsonSerializerSettings, so
                // property names match case-insensitively and camelCase replies still fill
                // PascalCase properties.
                return Option.Some(JsonConvert.DeserializeObject<TResult>(responseString));
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Option.None;
            }
        }

        /// <summary>
        /// Reports failures as text instead of None. A non-success status gives the response's
        /// ReasonPhrase, such as "Not Found", without calling OnError. A blank body gives a fixed
        /// message. Any exception gives its full ToString text, stack trace included, and does
        /// raise Error.
        /// </summary>
        public virtual async Task<Result<TPass, string>> GetOrFailAsync<TPass>(string requestString)
        {
            try
            {
                Log.Trace("GET " + Address + "/" + requestString);
                var response = await Client.GetAsync(requestString).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return Result.NewFail<TPass, string>(response.ReasonPhrase);
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Result.NewFail<TPass, string>("NullOrWhiteSpaceException!!");
                }
                return Result.NewPass<TPass, string>(JsonConvert.DeserializeObject<TPass>(responseString));
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Result.NewFail<TPass, string>(exception.ToString());
            }
        }

        /// <summary>
        /// The body uses CreateJsonSerializerSettings, but the Formatting.None argument overrides
        /// the settings' Indented, so the JSON is sent on one line. Some(Unit) means a success
        /// status with a non-blank body. A success with an empty body, such as a 204 reply, gives
        /// None just like a failure.
        /// </summary>
        public virtual async Task<Option<Unit>> PutAsync<TBody>(string requestString, TBody body)
        {
            try
            {
                Log.Trace("PUT " + Address + "/" + requestString);
                var serializerSettings = CreateJsonSerializerSettings();
                var requestContent = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, serializerSettings), Encoding.UTF8, "application/json");
                var response = await Client.PutAsync(requestString, requestContent).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Option.None;
                }
                else
                {
                    return Option.Some(Unit._);
                }
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Option.None;
            }
        }

        /// <summary>
        /// Same steps as the Unit overload, but a non-blank reply is deserialized into TResult with
        /// Json.NET defaults. A blank reply, a failure status or an exception gives None.
        /// </summary>
        public virtual async Task<Option<TResult>> PutAsync<TBody, TResult>(string requestString, TBody body)
        {
            try
            {
                Log.Trace("PUT " + Address + "/" + requestString);
                var serializerSettings = CreateJsonSerializerSettings();
                var requestContent = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, serializerSettings), Encoding.UTF8, "application/json");
                var response = await Client.PutAsync(requestString, requestContent).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Option.None;
                }
                return Option.Some(JsonConvert.DeserializeObject<TResult>(responseString));
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Option.None;
            }
        }

        /// <summary>
        /// Same flow as the Unit overload of PutAsync, but sent as POST; a success with an empty
        /// reply also gives None.
        /// </summary>
        public virtual async Task<Option<Unit>> PostAsync<TBody>(string requestString, TBody body)
        {
            try
            {
                Log.Trace("POST " + Address + "/" + requestString);
                var serializerSettings = CreateJsonSerializerSettings();
                var requestContent = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, serializerSettings), Encoding.UTF8, "application/json");
                var response = await Client.PostAsync(requestString, requestContent).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Option.None;
                }
                return Option.Some(Unit._);
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Option.None;
            }
        }

        public virtual async Task<Option<TResult>> PostAsync<TBody, TResult>(string requestString, TBody body)
        {
            try
            {
                Log.Trace("POST " + Address + "/" + requestString);
                var serializerSettings = CreateJsonSerializerSettings();
                var requestContent = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, serializerSettings), Encoding.UTF8, "application/json");
                var response = await Client.PostAsync(requestString, requestContent).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return Option.None;
                }
                return Option.Some(JsonConvert.DeserializeObject<TResult>(responseString));
            }
            catch (Exception exception)
            {
                OnError(exception);
                return Option.None;
            }
        }

        /// <summary>
        /// Returns nothing, so failures are visible only through Error; the reply body is read but
        /// not returned.
        /// </summary>
        public virtual async Task DeleteAsync(string requestString)
        {
            try
            {
                Log.Trace("DELETE " + Address + "/" + requestString);
                var response = await Client.DeleteAsync(requestString).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }
                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));
                var responseString = await response.Content.FetchAsStringAsync();
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                OnError(exception);
            }
        }

        public Task Disconnect()
        {
            // Clears the fields directly instead of going through the setters, so the HttpClient
            // keeps its base address, headers and timeout. Because each setter compares with these
            // fields, assigning the same values afterwards reapplies them. For example, Address
            // "host" now differs from null, so the base address is rebuilt.
            address = null;
            token = null;
            deviceId = null;
            timeout = 0;
            isSecure = false;
            return Task.FromResult(0);
        }

        /// <summary>
        /// Builds a new settings object on each call. With it, a property DeviceName is written as
        /// "deviceName" and an enum value as its name rather than its number. Null properties are
        /// left out, and DateTime values are converted to UTC and written in ISO 8601 form.
        /// </summary>
        public static JsonSerializerSettings CreateJsonSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                Converters =
                {
                    new StringEnumConverter()
                },
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Formatting = Formatting.Indented,
                NullValueHandling = NullValueHandling.Ignore
            };
        }

        private void OnError(Exception exception)
        {
            // Logs before raising the event, so the exception is recorded even with no handlers. A
            // handler that throws does so inside the caller's catch block, and that exception then
            // faults the task returned by the request method.
            Log.Trace(exception);
            Error?.Invoke(exception);
        }
    }
}
