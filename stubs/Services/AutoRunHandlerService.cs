// Stand-in for the client framework's auto-run service implementation: UI handlers run on a
// Windows Forms timer (made on the thread that registers them, the UI thread), the others on a
// thread-pool timer. A handler never overlaps itself; one whose target control was disposed is
// dropped.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AMF.TaskWF;

namespace Stubs.Server
{
    internal sealed class AutoRunHandlerService : IAutoRunHandlerService
    {
        private sealed class Entry
        {
            public AutoRunHandler Handler;
            public System.Windows.Forms.Timer UiTimer;
            public System.Threading.Timer WorkTimer;
            public int Busy;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void RegisterHandler(AutoRunHandler handler)
        {
            if (handler == null || handler.Action == null)
            {
                return;
            }
            Entry entry = new Entry();
            entry.Handler = handler;
            int interval = Math.Max(1, handler.Interval);
            lock (_entries)
            {
                _entries.Add(entry);
            }
            if (handler.IsUI)
            {
                entry.UiTimer = new System.Windows.Forms.Timer();
                entry.UiTimer.Interval = interval;
                entry.UiTimer.Tick += (sender, e) => RunOnTimer(entry);
                entry.UiTimer.Start();
            }
            else
            {
                entry.WorkTimer = new System.Threading.Timer(state => RunOnTimer(entry), null, interval, interval);
            }
        }

        private void RunOnTimer(Entry entry)
        {
            if (Interlocked.CompareExchange(ref entry.Busy, 1, 0) != 0)
            {
                return;
            }
            try
            {
                Control target = entry.Handler.Action.Target as Control;
                if (target != null && target.IsDisposed)
                {
                    Remove(entry);
                    return;
                }
                Run(entry.Handler.Action);
            }
            finally
            {
                Interlocked.Exchange(ref entry.Busy, 0);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // A failing refresh must not stop the timers nor flood the user with dialogs.
                Console.Error.WriteLine("Auto-run handler " + action.Method.Name + " failed: " + ex);
            }
        }

        private void Remove(Entry entry)
        {
            lock (_entries)
            {
                _entries.Remove(entry);
            }
            if (entry.UiTimer != null)
            {
                entry.UiTimer.Stop();
                entry.UiTimer.Dispose();
            }
            if (entry.WorkTimer != null)
            {
                entry.WorkTimer.Dispose();
            }
        }
    }
}
