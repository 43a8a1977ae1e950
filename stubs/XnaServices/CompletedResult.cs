// Stand-in helper: the IAsyncResult that the sign-in and storage stand-ins complete their calls
// with. The console finished these calls later; the stand-ins finish them at once and then run
// the callback, as an asynchronous completion would.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal class CompletedResult : IAsyncResult
    {
        private ManualResetEvent _waitHandle;

        public CompletedResult(object value, object state)
        {
            Value = value;
            AsyncState = state;
        }

        public object Value { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle ?? (_waitHandle = new ManualResetEvent(true)); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        public static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }
    }
}
