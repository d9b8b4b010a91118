// Stands in for the phone (not part of the app): the phone's single UI thread, its message queue,
// and the MAUI dispatcher that posts to it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace PhoneHost;

/// <summary>
/// One dedicated thread running a queue, installed as its SynchronizationContext, so awaits in the
/// app continue on it and exceptions thrown by async void methods arrive here (reported through
/// <see cref="Crash"/>, as the phone would crash).
/// </summary>
public sealed class UiThread : SynchronizationContext
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> queue = new();
    readonly Thread thread;
    int pending;
    long lastActivity = Environment.TickCount64;

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
        thread.Start();
    }

    /// <summary>An exception escaped a queued callback (on a phone: the app crashes).</summary>
    public event Action<Exception>? Crash;

    public bool IsCurrent => Thread.CurrentThread == thread;

    /// <summary>Nothing queued and nothing running.</summary>
    public bool IsIdle => Volatile.Read(ref pending) == 0;

    /// <summary>Milliseconds since the queue last did something (or <see cref="Touch"/> was called).</summary>
    public long QuietMilliseconds => Environment.TickCount64 - Interlocked.Read(ref lastActivity);

    public void Touch() => Interlocked.Exchange(ref lastActivity, Environment.TickCount64);

    public override void Post(SendOrPostCallback d, object? state)
    {
        Interlocked.Increment(ref pending);
        Touch();
        queue.Add((d, state));
    }

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (IsCurrent) d(state);
        else Invoke(() => { d(state); return true; });
    }

    public override SynchronizationContext CreateCopy() => this;

    public void Post(Action action) => Post(_ => action(), null);

    /// <summary>Runs <paramref name="f"/> on the UI thread and waits for its result (exceptions are rethrown to the caller).</summary>
    public T Invoke<T>(Func<T> f)
    {
        if (IsCurrent) return f();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() =>
        {
            try { done.SetResult(f()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action a) => Invoke(() => { a(); return true; });

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var (callback, state) in queue.GetConsumingEnumerable())
        {
            try { callback(state); }
            catch (Exception e) { Crash?.Invoke(e); }
            finally
            {
                Touch();
                Interlocked.Decrement(ref pending);
            }
        }
    }
}

/// <summary>The MAUI dispatcher: every Dispatch is posted to the UI queue, as Android's Handler.Post does.</summary>
public sealed class UiDispatcher(UiThread ui) : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => !ui.IsCurrent;

    public bool Dispatch(Action action)
    {
        ui.Post(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => ui.Post(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(ui);

    public IDispatcher GetForCurrentThread() => this;

    sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        Timer? timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            var period = Interval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : Interval;
            timer = new Timer(_ => ui.Post(() =>
            {
                if (timer == null) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
