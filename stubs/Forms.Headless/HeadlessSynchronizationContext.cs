// Stand-in for the phone platform's main (UI) thread: a SynchronizationContext whose work is queued
// and run on the thread that pumps it (Headless.Run / Headless.RunUntil).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Forms.Headless
{
    public sealed class HeadlessSynchronizationContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly AutoResetEvent posted = new AutoResetEvent(false);

        public HeadlessSynchronizationContext(Thread mainThread) => MainThread = mainThread;

        public Thread MainThread { get; internal set; }

        public bool IsMainThread => Thread.CurrentThread == MainThread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
                queue.Enqueue((d, state));
            posted.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw error;
        }

        public override SynchronizationContext CreateCopy() => this;

        // Runs what is queued, and what that queues, until the queue is empty.
        internal void RunPending()
        {
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (queue)
                {
                    if (queue.Count == 0)
                        return;
                    item = queue.Dequeue();
                }
                item.d(item.state);
            }
        }

        // Drops what is queued.
        internal void Clear()
        {
            lock (queue)
                queue.Clear();
        }

        // Waits until work is posted or the time has passed.
        internal void Wait(TimeSpan timeout) => posted.WaitOne(timeout);
    }
}
