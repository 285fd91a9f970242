/*
 * Downloads update metadata and the update package from the server in the static UpdateServer,
 * over an injected CompressionHttpClient. Both download methods send a GET to an absolute URL and
 * turn a non-success status into an HttpRequestException. They read the body through the fetch
 * extensions, so gzip responses are decompressed. Neither method throws: any exception is logged,
 * raised through Error, and replaced by an empty UpdateFileInfo or by null.
 */
using Newtonsoft.Json;
using Scalable.Logs;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public class DownloadClient : IDownloadClient
    {
        private readonly HttpClient client;

        /// <summary>
        /// Only sets property defaults and stores the shared client. The client is not disposed
        /// here, so its lifetime belongs to whoever created it.
        /// </summary>
        public DownloadClient(CompressionHttpClient client)
        {
            Timeout = 60;
            IsAuthorization = true;
            IsSecure = false;
            this.client = client;
        }
        public HttpClient Client
        {
            get { return client; }
        }
        /// <summary>The update server's base address; the start may point it at another server.</summary>
        public static string UpdateServer { get; set; } = "https://updates.example";

        public string Address { get; set; }
        public AccessToken Token { get; set; }
        public string DeviceId { get; set; }
        public double Timeout { get; set; }
        public bool IsAuthorization { get; set; }
        public bool IsSecure { get; set; }

        /// <summary>
        /// Raised by OnError with each exception caught in GetUpdateInfo or GetUpdateFile, after it
        /// has been logged; with no subscribers the failure is only logged.
        /// </summary>
        public event Action<Exception> Error;
        public async Task<UpdateFileInfo> GetUpdateInfo()
        {
            try
            {
                var response = await Client.GetAsync(UpdateServer + "/packages/version.aspx?type=controller");

                if (!response.IsSuccessStatusCode)
                {
                    // The message is the numeric status, e.g. a 404 response becomes "404"; the
                    // catch below reports it through Error and returns an empty UpdateFileInfo.
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }

                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));

                var value = await response.Content.FetchAsStringAsync();
                // An empty or whitespace-only body yields a default UpdateFileInfo instead of
                // being passed to the JSON parser.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return new UpdateFileInfo();
                }

                // A template for DeserializeAnonymousType: the JSON properties type, name and
                // version are read as strings.
                var definition = new { type = string.Empty, name = string.Empty, version = string.Empty, };
                var model = JsonConvert.DeserializeAnonymousType(value, definition);
                // DeserializeAnonymousType returns null when the body is the JSON literal null;
                // malformed JSON throws and ends in the catch instead.
                if (model == null)
                {
                    return new UpdateFileInfo();
                }

                return new UpdateFileInfo(model.type, model.name, model.version);
            }
            catch (Exception exception)
            {
                OnError(exception);

                return new UpdateFileInfo();
            }
        }
        public async Task<byte[]> GetUpdateFile()
        {
            try
            {
                // Sets the timeout on the shared client, so it affects every later request as
                // well. HttpClient throws if Timeout is changed after its first request has been
                // sent, in which case the client's current timeout is kept.
                try
                {
                    Client.Timeout = TimeSpan.FromSeconds(180);
                }
                catch (InvalidOperationException)
                {
                }

                var response = await Client.GetAsync(UpdateServer + "/packages/latest.aspx?type=controller");

                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(((int)response.StatusCode).ToString());
                }

                Log.Trace("Content-Encoding: " + response.Content.Headers.ContentEncoding.FirstOrDefault());
                Log.Trace(string.Format("Content-Length: {0}", response.Content.Headers.ContentLength));

                // FetchAsBytesAsync gives the decompressed bytes when the response is
                // gzip-encoded, otherwise the raw body.
                var content = await response.Content.FetchAsBytesAsync();
                if (content == null)
                {
                    return null;
                }

                return content;
            }
            catch (Exception exception)
            {
                OnError(exception);

                return null;
            }
        }
        /// <summary>
        /// Logs first and then notifies subscribers, so a throwing subscriber cannot stop the trace
        /// from being written.
        /// </summary>
        private void OnError(Exception exception)
        {
            Log.Trace(exception);
            Error?.Invoke(exception);
        }
    }
}
