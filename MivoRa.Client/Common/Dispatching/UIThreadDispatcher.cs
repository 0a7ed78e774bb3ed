namespace MivoRa.Client.Common.Dispatching
{
    public interface IUIThreadDispatcher
    {
        /// <summary>Runs the action on the UI thread: at once when called there, else queued.</summary>
        void TryEnqueue(Action action);

        /// <summary>A stopped timer whose ticks are raised on the UI thread.</summary>
        IDispatcherTimer GetTimer(TimeSpan interval);
    }

    public interface IDispatcherTimer
    {
        event EventHandler<object?>? Tick;

        void Start();

        void Stop();
    }

    /// <summary>
    /// The UI thread is the one whose synchronization context this was made under (WinUI's
    /// dispatcher queue on Windows). Made where there is none, as under the tests, every action
    /// runs at once on the calling thread.
    /// </summary>
    public class UIThreadDispatcher(SynchronizationContext? context) : IUIThreadDispatcher
    {
        public void TryEnqueue(Action action)
        {
            if (context is null || SynchronizationContext.Current == context)
            {
                action();
            }
            else
            {
                context.Post(_ => action(), null);
            }
        }

        public IDispatcherTimer GetTimer(TimeSpan interval) => new DispatcherTimer(this, interval);

        private sealed class DispatcherTimer : IDispatcherTimer
        {
            private readonly Timer _timer;
            private readonly TimeSpan _interval;

            public DispatcherTimer(UIThreadDispatcher dispatcher, TimeSpan interval)
            {
                _interval = interval;
                _timer = new Timer(_ => dispatcher.TryEnqueue(() => Tick?.Invoke(this, null)));
            }

            public event EventHandler<object?>? Tick;

            public void Start() => _timer.Change(_interval, _interval);

            public void Stop() => _timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }
    }
}
