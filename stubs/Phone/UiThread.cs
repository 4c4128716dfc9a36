// Phone stand-in: the app's one UI thread, a SynchronizationContext that runs posted work in order.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State, bool Counts)> _queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
        readonly Thread _thread;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        long _lastWork;
        int _pending;

        public UiThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        /// <summary>Errors the app let escape (a phone would crash or log them).</summary>
        public event Action<Exception> Error;

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Milliseconds since the app's last work on this thread.</summary>
        public long IdleMilliseconds => Volatile.Read(ref _pending) > 0 ? 0 : _clock.ElapsedMilliseconds - Volatile.Read(ref _lastWork);

        public override void Post(SendOrPostCallback d, object state)
        {
            if (!_queue.IsAddingCompleted)
                Enqueue(d, state, true);
        }

        /// <summary>Posts work that is not the app's own (animation ticks), so it does not hold off quiet.</summary>
        public void PostQuiet(Action action) => Enqueue(_ => action(), null, false);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Invoke(() => d(state));
        }

        /// <summary>Runs the function on the UI thread and waits for it; quiet work does not count as the app's.</summary>
        public T Invoke<T>(Func<T> function, bool quiet = false)
        {
            if (IsCurrent)
                return function();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(_ =>
                {
                    try { result = function(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null, !quiet);
                done.Wait();
            }
            if (error != null)
                throw error;
            return result;
        }

        public void Invoke(Action action, bool quiet = false) => Invoke<object>(() => { action(); return null; }, quiet);

        void Enqueue(SendOrPostCallback d, object state, bool counts)
        {
            if (_queue.IsAddingCompleted)
                throw new ObjectDisposedException("the phone has been turned off");
            if (counts)
                Interlocked.Increment(ref _pending);
            _queue.Add((d, state, counts));
        }

        /// <summary>Turns the thread off: work still posted by the app is dropped.</summary>
        public void Stop() => _queue.CompleteAdding();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state, counts) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    Error?.Invoke(ex);
                }
                if (counts)
                {
                    Volatile.Write(ref _lastWork, _clock.ElapsedMilliseconds);
                    Interlocked.Decrement(ref _pending);
                }
            }
        }
    }
}
