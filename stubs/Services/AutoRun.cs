// Stand-in for the client framework's auto-run service (AMF.TaskWF): handlers that the framework
// runs again and again at their intervals (screen refreshes), and the attribute that groups them.
using System;

namespace AMF.TaskWF
{
    /// <summary>
    /// An action to run every Interval milliseconds, on the UI thread when IsUI is true.
    /// </summary>
    public class AutoRunHandler
    {
        public AutoRunHandler(Action action, bool isUI, int interval)
        {
            Action = action;
            IsUI = isUI;
            Interval = interval;
        }

        internal Action Action { get; private set; }

        internal bool IsUI { get; private set; }

        internal int Interval { get; private set; }
    }

    public interface IAutoRunHandlerService
    {
        /// <summary>
        /// Starts running the handler at its interval.
        /// </summary>
        void RegisterHandler(AutoRunHandler handler);
    }

    /// <summary>
    /// The scheduling group of a refresh method.
    /// </summary>
    public enum AutoRunGroup
    {
        UI,
        F
    }

    /// <summary>
    /// Marks a refresh method with its scheduling group; the stand-in only records it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class AutoRunGroupAttribute : Attribute
    {
        public AutoRunGroupAttribute(AutoRunGroup group)
        {
            Group = group;
        }

        public AutoRunGroup Group { get; private set; }
    }
}
