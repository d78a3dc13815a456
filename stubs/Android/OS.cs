// Stand-in for Android.OS: the app's main-thread message loop (which the host or a test pumps), Bundle and Build.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// The main thread's message loop. Whoever calls Run, Pump, RunUntil or RunUntilIdle is the main
    /// thread for that call: posted work and due timers run there, and awaits started there resume there.
    /// </summary>
    public static class Looper
    {
        private static readonly object _lock = new object();
        private static readonly Queue<Action> _queue = new Queue<Action>();
        private static readonly List<Timed> _timed = new List<Timed>();
        private static readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private static readonly LooperContext _context = new LooperContext();
        private static int _mainThreadId = -1;
        private static int _operations;

        /// <summary>
        /// Raised on the main thread after each piece of work it runs.
        /// </summary>
        public static event Action Dispatched;

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == _mainThreadId;

        public static void Post(Action action)
        {
            lock (_lock)
                _queue.Enqueue(action);
            _signal.Set();
        }

        /// <summary>
        /// Runs the action on the main thread at the given time; the returned token cancels it.
        /// </summary>
        public static object PostAt(DateTime dueUtc, Action action)
        {
            var timed = new Timed { Due = dueUtc, Action = action };
            lock (_lock)
                _timed.Add(timed);
            _signal.Set();
            return timed;
        }

        public static void Cancel(object token)
        {
            lock (_lock)
                _timed.Remove(token as Timed);
        }

        /// <summary>
        /// Runs the action now, on this thread, as the main thread.
        /// </summary>
        public static void Run(Action action) => OnMainThread(() => { action(); Dispatched?.Invoke(); });

        /// <summary>
        /// Runs posted work and due timers for the given time.
        /// </summary>
        public static void Pump(TimeSpan duration) => RunUntil(() => false, duration);

        /// <summary>
        /// Runs posted work and due timers until the condition holds (true) or the time is up (false).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            var met = false;
            OnMainThread(() =>
            {
                while (true)
                {
                    while (RunOne())
                    {
                    }
                    if (met = condition())
                        return;
                    var now = DateTime.UtcNow;
                    if (now >= end)
                        return;
                    var wait = end - now;
                    lock (_lock)
                        foreach (var t in _timed)
                            if (t.Due - now < wait)
                                wait = t.Due - now;
                    if (wait > TimeSpan.Zero)
                        _signal.WaitOne(wait);
                }
            });
            return met;
        }

        /// <summary>
        /// Runs until nothing is queued and no async void method started on the main thread is still
        /// running (a method awaiting a dialog keeps running); false when the timeout (default 30 s) comes first.
        /// </summary>
        public static bool RunUntilIdle(TimeSpan? timeout = null) =>
            RunUntil(() => { lock (_lock) return _queue.Count == 0 && _operations == 0; }, timeout ?? TimeSpan.FromSeconds(30));

        private static void OnMainThread(Action action)
        {
            var previousThread = _mainThreadId;
            var previousContext = SynchronizationContext.Current;
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
                _mainThreadId = previousThread;
            }
        }

        private static bool RunOne()
        {
            Action action = null;
            lock (_lock)
            {
                if (_queue.Count > 0)
                    action = _queue.Dequeue();
                else
                {
                    Timed first = null;
                    foreach (var t in _timed)
                        if (t.Due <= DateTime.UtcNow && (first == null || t.Due < first.Due))
                            first = t;
                    if (first != null)
                    {
                        _timed.Remove(first);
                        action = first.Action;
                    }
                }
            }
            if (action == null)
                return false;
            action();
            Dispatched?.Invoke();
            return true;
        }

        private sealed class Timed
        {
            public DateTime Due;
            public Action Action;
        }

        /// <summary>
        /// Sends awaits back to the loop and counts the async void methods still running.
        /// </summary>
        private sealed class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref _operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>
    /// Saved activity state; a fresh start passes none.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        M = 23,
        O = 26,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
