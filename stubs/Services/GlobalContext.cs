// Stand-in for the client framework's global context (AMF.GlobalContext): a registry of the
// services the screen asks for with GContext.Get<T>(), and the logged-in session.
// Filled by Stubs.Server.StubServices.Start.
using System;
using System.Collections.Generic;

namespace AMF.GlobalContext
{
    /// <summary>
    /// One instance per service type; Register replaces what was there.
    /// </summary>
    public static class GContext
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            lock (_services)
            {
                _services[typeof(T)] = instance;
            }
        }

        public static T Get<T>()
        {
            lock (_services)
            {
                object instance;
                if (_services.TryGetValue(typeof(T), out instance))
                {
                    return (T)instance;
                }
            }
            throw new InvalidOperationException("No service " + typeof(T).FullName
                + " is registered; call Stubs.Server.StubServices.Start first.");
        }
    }

    /// <summary>
    /// The session of the logged-in operator.
    /// </summary>
    public interface IAppSession
    {
        OperatorInfo OperatorInfo { get; }
    }

    /// <summary>
    /// The logged-in operator as the trading server describes it.
    /// </summary>
    public class OperatorInfo
    {
        public OperatorInfo(int operatorNo, bool combiEnable)
        {
            OperatorNo = operatorNo;
            CombiEnable = combiEnable;
        }

        public int OperatorNo { get; private set; }

        /// <summary>
        /// Whether the operator works with combis (portfolios) under the assets.
        /// </summary>
        public bool CombiEnable { get; private set; }
    }
}
