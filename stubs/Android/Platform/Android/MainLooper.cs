// Stand-in for Android's main thread (its Looper): one thread that runs the app's user-interface work in order.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android
{
    /// <summary>
    /// The main thread and its queue, as the synchronization context of that thread.
    /// </summary>
    public sealed class MainLooper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread thread;

        private MainLooper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>
        /// Gets the main thread's looper.
        /// </summary>
        public static MainLooper Instance { get; } = new MainLooper();

        /// <summary>
        /// Gets whether the caller runs on the main thread.
        /// </summary>
        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <inheritdoc />
        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        /// <inheritdoc />
        /// <remarks>Runs the work on the main thread and waits for it; its exception is thrown to the caller.</remarks>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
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
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <inheritdoc />
        public override SynchronizationContext CreateCopy() => this;

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
                callback(state);
        }
    }
}
