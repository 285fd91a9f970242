/*
 * Presents one object behind several client interfaces by forwarding each call to an inner REST,
 * hub or download client. Its own properties hold the connection settings, and each forwarded call
 * first brings an inner client in line with them. The RetryClient is replaced only when a setting
 * differs, the DownloadClient is rebuilt on every call, and the single HubClient has its
 * properties overwritten. HttpClientError holds the handler attached to each rebuilt REST or
 * download client.
 */
using System;
using System.Threading.Tasks;
using Scalable.Utilities;

namespace Scalable.Drivers
{
	public class SimpleControllerClient : IControllerClient, IRestClient, IHubClient, INotifyDriver, IDownloadClient
	{
		private RetryClient retry;
		private HubClient hub;
		private DownloadClient download;

		public SimpleControllerClient(RetryClient retry, HubClient hub, DownloadClient download)
		{
			if (retry == null)
			{
				throw new ArgumentNullException(nameof(retry));
			}

			if (hub == null)
			{
				throw new ArgumentNullException(nameof(hub));
			}

			if (download == null)
			{
				throw new ArgumentNullException(nameof(download));
			}

			this.retry = retry;
			this.hub = hub;
			this.download = download;
			// These defaults are in place before any call, so an injected RetryClient whose
			// Timeout is not 60 is replaced on the first REST call.
			Timeout = 60;
			IsAuthorization = true;
			IsSecure = false;
		}

		public string Address { get; set; }
		public AccessToken Token { get; set; }
		public string DeviceId { get; set; }
		public string Version { get; set; }
		public string Building { get; set; }
		public double Timeout { get; set; }
		public bool IsAuthorization { get; set; }
		public bool IsSecure { get; set; }
		public Action<Exception> HttpClientError { get; private set; }

		/// <summary>
		/// Any mismatch builds a new RetryClient on a new CompressionHttpClient instead of updating
		/// the current one. For example, changing Timeout from 60 to 30 makes the next call create
		/// a client with a 30-second limit. Later calls reuse that client until another setting
		/// changes.
		/// </summary>
		private RetryClient GetOrCreateRestClient()
		{
			if (retry.Address != Address ||
				retry.Token != Token ||
				retry.DeviceId != DeviceId ||
				retry.Timeout != Timeout ||
				retry.IsSecure != IsSecure)
			{
				retry = new RetryClient(new CompressionHttpClient());
				retry.Address = Address;
				retry.Token = Token;
				retry.DeviceId = DeviceId;
				retry.Timeout = Timeout;
				retry.IsSecure = IsSecure;
				retry.Error += HttpClientError;
			}
			return retry;
		}

		event Action<Exception> INotifyDriver.HttpClientError
		{
			add
			{
				// Only the last handler added is kept for future clients. Earlier handlers stay
				// only on the clients that already exist. It is stored after the clients are got,
				// so a client rebuilt here does not take it twice.
				GetOrCreateRestClient().Error += value;
				GetOrCreateDownloadClient().Error += value;
				HttpClientError = value;
			}

			remove
			{
				// Removal reaches only the current RetryClient and a DownloadClient built just for
				// this call; HttpClientError keeps its value.
				GetOrCreateRestClient().Error -= value;
				GetOrCreateDownloadClient().Error -= value;
			}
		}

		async Task<Option<TResult>> IRestClient.GetAsync<TResult>(string requestString)
		{
			return await GetOrCreateRestClient().GetAsync<TResult>(requestString).ConfigureAwait(false);
		}

		async Task<Result<TPass, string>> IRestClient.GetOrFailAsync<TPass>(string requestString)
		{
			return await GetOrCreateRestClient().GetOrFailAsync<TPass>(requestString).ConfigureAwait(false);
		}

		async Task<Option<Unit>> IRestClient.PutAsync<TBody>(string requestString, TBody body)
		{
			return await GetOrCreateRestClient().PutAsync(requestString, body).ConfigureAwait(false);
		}

		async Task<Option<TResult>> IRestClient.PutAsync<TBody, TResult>(string requestString, TBody body)
		{
			return await GetOrCreateRestClient().PutAsync<TBody, TResult>(requestString, body).ConfigureAwait(false);
		}

		async Task<Option<Unit>> IRestClient.PostAsync<TBody>(string requestString, TBody body)
		{
			return await GetOrCreateRestClient().PostAsync(requestString, body).ConfigureAwait(false);
		}

		async Task<Option<TResult>> IRestClient.PostAsync<TBody, TResult>(string requestString, TBody body)
		{
			return await GetOrCreateRestClient().PostAsync<TBody, TResult>(requestString, body).ConfigureAwait(false);
		}

		async Task IRestClient.DeleteAsync(string requestString)
		{
			await GetOrCreateRestClient().DeleteAsync(requestString).ConfigureAwait(false);
		}

		async Task IRestClient.Disconnect()
		{
			// This clears the inner client's fields. With Timeout 60, its cleared timeout of 0 no
			// longer matches, so the next REST call builds a new RetryClient.
			await GetOrCreateRestClient().Disconnect().ConfigureAwait(false);
		}

		/// <summary>
		/// Unlike the REST path, the same HubClient is always reused and only its properties are
		/// overwritten; Timeout is not copied to it.
		/// </summary>
		private HubClient GetOrCreateHubCrient()
		{
			hub.Address = Address;
			hub.Token = Token;
			hub.DeviceId = DeviceId;
			hub.IsSecure = IsSecure;
			return hub;
		}

		event Action INotifyDriver.HubConnectionTimeout
		{
			add
			{
				// Handlers go on the one HubClient, which is never replaced, so they stay attached
				// across calls.
				GetOrCreateHubCrient().Timeout += value;
			}
			remove
			{
				GetOrCreateHubCrient().Timeout -= value;
			}
		}

		void IHubClient.Subscribe<T>(string hubName, string eventName, Action<T> onData)
		{
			GetOrCreateHubCrient().Subscribe(hubName, eventName, onData);
		}

		async Task IHubClient.Connect()
		{
			await GetOrCreateHubCrient().Connect().ConfigureAwait(false);
		}

		async Task IHubClient.Disconnect()
		{
			await GetOrCreateHubCrient().Disconnect().ConfigureAwait(false);
		}

		async Task IHubClient.Sleep()
		{
			await GetOrCreateHubCrient().Sleep().ConfigureAwait(false);
		}

		async Task IHubClient.Resume()
		{
			await GetOrCreateHubCrient().Resume().ConfigureAwait(false);
		}

		private DownloadClient GetOrCreateDownloadClient()
		{
			// Makes a new DownloadClient on a new CompressionHttpClient on every call, so the
			// injected one is replaced at first use. Only HttpClientError is attached to each new
			// instance.
			download = new DownloadClient(new CompressionHttpClient());
			download.Address = Address;
			download.Token = Token;
			download.DeviceId = DeviceId;
			download.IsSecure = IsSecure;
			download.Error += HttpClientError;
			return download;
		}

		async Task<UpdateFileInfo> IDownloadClient.GetUpdateInfo()
		{
			return await GetOrCreateDownloadClient().GetUpdateInfo().ConfigureAwait(false);
		}

		async Task<byte[]> IDownloadClient.GetUpdateFile()
		{
			return await GetOrCreateDownloadClient().GetUpdateFile().ConfigureAwait(false);
		}
	}
}
