/*
 * Adds retries to the four PUT and POST methods of RestClient by handing each base call to
 * OptionRetry with a count of 3 and a 500 ms delay; GET and DELETE keep the single attempt of the
 * base class. Observable.Defer calls the base method again on each subscription, so a
 * resubscription sends a new request instead of replaying the first task's result.
 */
using System;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Scalable.Extensions;
using Scalable.Logs;

namespace Scalable.Drivers
{
	public class RetryClient : RestClient
	{
		public RetryClient(CompressionHttpClient client) : base(client)
		{
		}

		public override Task<Option<Unit>> PostAsync<TBody>(string requestString, TBody body)
		{
			return Observable
				.Defer(() => base.PostAsync(requestString, body).ToObservable())
				.OptionRetry()
				.ToTask();
		}

		public override Task<Option<TResult>> PostAsync<TBody, TResult>(string requestString, TBody body)
		{
			return Observable
				.Defer(() => base.PostAsync<TBody, TResult>(requestString, body).ToObservable())
				.OptionRetry()
				.ToTask();
		}

		public override Task<Option<Unit>> PutAsync<TBody>(string requestString, TBody body)
		{
			return Observable
				.Defer(() => base.PutAsync(requestString, body).ToObservable())
				.OptionRetry()
				.ToTask();
		}

		public override Task<Option<TResult>> PutAsync<TBody, TResult>(string requestString, TBody body)
		{
			return Observable
				.Defer(() => base.PutAsync<TBody, TResult>(requestString, body).ToObservable())
				.OptionRetry()
				.ToTask();
		}
	}

	internal static class RetryClientExtensions
	{
		/// <summary>
		/// These are static, so both extension methods and every RetryClient share the same count
		/// and delay.
		/// </summary>
		static int retryCount = 3;
		static TimeSpan delay = TimeSpan.FromMilliseconds(500);

		internal static IObservable<TSource> ErrorRetry<TSource>(this IObservable<TSource> source)
		{
			return source.OnErrorRetry((Exception exception) =>
			{
				Log.Trace(exception);
			}, retryCount, delay);
		}

		internal static IObservable<Option<TSource>> OptionRetry<TSource>(this IObservable<Option<TSource>> source)
		{
			return source.OnOptionRetry(() =>
			{
				Log.Trace($"{DateTime.Now} put fail");
			}, retryCount, delay);
		}
	}
}
