/*
 * Runs a background loop that checks two stopwatches once a minute. It raises Timeout after more
 * than 15 minutes on the timeout stopwatch and Reload after more than 5 minutes on the reload
 * stopwatch. Reload restarts its stopwatch but Timeout does not, so Timeout fires on every check
 * until Reset is called. Suspend and Resume pause both stopwatches; Stop cancels the loop and
 * waits for it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Scalable.Logs;

namespace Scalable.Drivers
{
	public interface IWatchdogTimer
	{
		event Action Timeout;
		event Action Reload;
		void Start();
		void Stop();
		void Suspend();
		void Resume();
		void Reset();
	}

	public class WatchdogTimer : IWatchdogTimer
	{
		private Task task;
		private CancellationTokenSource tokenSource;
		private Stopwatch timeoutStopwatch;
		private Stopwatch reloadStopwatch;

		public event Action Timeout;
		public event Action Reload;

		public void Start()
		{
			Log.Debug("Start");
			tokenSource = new CancellationTokenSource();
			var token = tokenSource.Token;
			task = Task.Run(async () =>
			{
				try
				{
					var delay = TimeSpan.FromSeconds(60);
					var timeoutElapsed = TimeSpan.FromMinutes(15);
					var reloadElapsed = TimeSpan.FromMinutes(5);
					while (!token.IsCancellationRequested)
					{
						if (timeoutStopwatch != null &&
							timeoutStopwatch.IsRunning &&
							timeoutStopwatch.Elapsed > timeoutElapsed)
						{
							Log.Trace("timeout");
							Timeout?.Invoke();
						}

						if (reloadStopwatch != null &&
							reloadStopwatch.IsRunning &&
							reloadStopwatch.Elapsed > reloadElapsed)
						{
							Log.Trace("reload");
							Reload?.Invoke();
							reloadStopwatch = Stopwatch.StartNew();
						}

						// Checks run every 60 seconds, so events may arrive up to a minute late;
						// cancelling the token ends the wait at once through
						// OperationCanceledException.
						await Task.Delay(delay, token);
					}
				}
				catch (OperationCanceledException)
				{
					Log.Trace("OperationCanceledException");
				}

			}, token)
			.ContinueWith((t) =>
			{
				tokenSource.Dispose();
				tokenSource = null;
			});

			// The stopwatches are set after the task is queued, which is why the loop checks them
			// for null.
			timeoutStopwatch = Stopwatch.StartNew();
			reloadStopwatch = Stopwatch.StartNew();
		}

		public void Stop()
		{
			Log.Debug("Stop");
			try
			{
				tokenSource?.Cancel();
				task?.Wait();
			}
			catch (AggregateException)
			{
			}
		}

		public void Suspend()
		{
			Log.Debug("Suspend");
			timeoutStopwatch?.Stop();
			reloadStopwatch?.Stop();
		}

		public void Resume()
		{
			Log.Debug("Resume");
			timeoutStopwatch?.Start();
			reloadStopwatch?.Start();
		}

		public void Reset()
		{
			Log.Debug("Reset");
			timeoutStopwatch?.Restart();
		}
	}
}
