// Stand-in for the main (UI) thread's looper: a single-thread SynchronizationContext that the
// launcher pumps until the app is idle: nothing queued, no async-void method or WebClient call
// running, no ProgressDialog showing and no HTTP request in flight, for a short quiet spell. A
// request counts for a second after its headers arrive, while the caller reads and parses the body.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Android.App
{
    public sealed class MainLooper : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations, requests;
        public int ProgressDialogs;

        public MainLooper() => DiagnosticListener.AllListeners.Subscribe(this);

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        public override SynchronizationContext CreateCopy() => this;

        bool Busy => operations > 0 || requests > 0 || ProgressDialogs > 0;

        /// <summary>Runs an action of the user's on the main thread, then pumps until idle.</summary>
        public void Run(Action action, TimeSpan limit)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                Guard(action);
                var deadline = DateTime.UtcNow + limit;
                var quietSince = DateTime.UtcNow;
                while (DateTime.UtcNow < deadline)
                {
                    if (queue.TryTake(out var item, 20))
                    {
                        Guard(() => item.Callback(item.State));
                        quietSince = DateTime.UtcNow;
                    }
                    else if (Busy)
                        quietSince = DateTime.UtcNow;
                    else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(150))
                        return;
                }
                Device.Current.Print("(still busy after " + limit.TotalSeconds + " s)");
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Device.Current.Print("FATAL EXCEPTION: " + e.GetType().FullName + ": " + e.Message);
            }
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith(".Start"))
                Interlocked.Increment(ref requests);
            else if (e.Key.EndsWith(".Stop"))
                Task.Delay(1000).ContinueWith(_ => Interlocked.Decrement(ref requests));
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
