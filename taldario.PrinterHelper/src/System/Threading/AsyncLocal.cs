/*
 * Keeps a per-instance value in the logical call context, so it follows the current logical flow
 * of execution, including async continuations, under a random 12-character key.
 */
using System.Runtime.Remoting.Messaging;
using System.Security;

namespace System.Threading
{
    internal sealed class AsyncLocal<T>
    {
        private readonly string key = Guid.NewGuid().ToString("N").Substring(0, 12);

        public T Value
        {
            [SecuritySafeCritical]
            get
            {
                var wrap = (AsyncScopeWrapper) CallContext.LogicalGetData(key);
                return wrap == null ? default(T) : wrap.Value;
            }
            [SecuritySafeCritical]
            set
            {
                // Null clears the slot; the getter then returns default(T).
                var wrap = value == null ? null : new AsyncScopeWrapper(value);
                CallContext.LogicalSetData(key, wrap);
            }
        }


        [Serializable]
        internal sealed class AsyncScopeWrapper : MarshalByRefObject
        {
            [NonSerialized] internal readonly T Value;

            internal AsyncScopeWrapper(T value)
            {
                Value = value;
            }
        }
    }
}
