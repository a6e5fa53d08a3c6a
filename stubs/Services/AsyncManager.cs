// Stand-in for the client framework's task helper (AMF.TaskWF.AsyncManager): runs work on a
// worker thread, lets a newer run stop an older one of the same handler, and brings calls back
// to the UI thread.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace AMF.TaskWF
{
    /// <summary>
    /// What a running piece of work sees: NeedStop turns true when StopInvoke was called for it.
    /// </summary>
    public class AsyncContext
    {
        private volatile bool _needStop;

        public bool NeedStop
        {
            get { return _needStop; }
        }

        internal void Stop()
        {
            _needStop = true;
        }
    }

    public class AsyncManager
    {
        private readonly Action<Exception> _onError;
        // The UI thread's context, taken when the manager is made (on the UI thread); null when
        // the maker had none, and then calls for the view run directly on the calling thread.
        private readonly SynchronizationContext _uiContext;
        // Running work by handler (delegates compare by target and method).
        private readonly List<KeyValuePair<Delegate, AsyncContext>> _running = new List<KeyValuePair<Delegate, AsyncContext>>();

        public AsyncManager(Action<Exception> onError)
        {
            _onError = onError;
            _uiContext = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
        }

        public void BeginInvoke(Action<AsyncContext> action)
        {
            Start(action, context => action(context));
        }

        public void BeginInvoke<T>(Action<AsyncContext, T> action, T arg)
        {
            Start(action, context => action(context, arg));
        }

        public void BeginInvoke<T1, T2>(Action<AsyncContext, T1, T2> action, T1 arg1, T2 arg2)
        {
            Start(action, context => action(context, arg1, arg2));
        }

        public bool IsRunning(Action<AsyncContext> action)
        {
            return Find(action) != null;
        }

        public bool IsRunning<T>(Action<AsyncContext, T> action)
        {
            return Find(action) != null;
        }

        public bool IsRunning<T1, T2>(Action<AsyncContext, T1, T2> action)
        {
            return Find(action) != null;
        }

        public void StopInvoke(Action<AsyncContext> action)
        {
            Stop(action);
        }

        public void StopInvoke<T>(Action<AsyncContext, T> action)
        {
            Stop(action);
        }

        public void StopInvoke<T1, T2>(Action<AsyncContext, T1, T2> action)
        {
            Stop(action);
        }

        /// <summary>
        /// Queues the call on the UI thread (in order); an exception it throws goes to the
        /// error handler.
        /// </summary>
        public void CallView(Action action)
        {
            PostToView(action);
        }

        public void CallView<T>(Action<T> action, T arg)
        {
            PostToView(() => action(arg));
        }

        private void Start(Delegate key, Action<AsyncContext> body)
        {
            AsyncContext context = new AsyncContext();
            lock (_running)
            {
                _running.Add(new KeyValuePair<Delegate, AsyncContext>(key, context));
            }
            Thread worker = new Thread(() =>
            {
                try
                {
                    body(context);
                }
                catch (Exception ex)
                {
                    PostToView(() => ReportError(ex));
                }
                finally
                {
                    lock (_running)
                    {
                        _running.RemoveAll(p => ReferenceEquals(p.Value, context));
                    }
                }
            });
            worker.IsBackground = true;
            worker.Name = "AsyncManager " + key.Method.Name;
            worker.Start();
        }

        private AsyncContext Find(Delegate key)
        {
            lock (_running)
            {
                foreach (KeyValuePair<Delegate, AsyncContext> pair in _running)
                {
                    if (pair.Key.Equals(key))
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }

        private void Stop(Delegate key)
        {
            lock (_running)
            {
                foreach (KeyValuePair<Delegate, AsyncContext> pair in _running)
                {
                    if (pair.Key.Equals(key))
                    {
                        pair.Value.Stop();
                    }
                }
            }
        }

        private void PostToView(Action action)
        {
            SendOrPostCallback call = state =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
            if (_uiContext != null)
            {
                _uiContext.Post(call, null);
            }
            else
            {
                call(null);
            }
        }

        private void ReportError(Exception ex)
        {
            if (_onError != null)
            {
                _onError(ex);
            }
        }
    }
}
