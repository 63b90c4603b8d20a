// Stand-in for the WDUtilities library's Win32 calls: named events, kept as EventWaitHandles
// instead of kernel32 handles.
using System;
using System.Collections.Generic;
using System.Threading;

namespace WDUtilities
{
    public static class WinApi
    {
        private static readonly Dictionary<IntPtr, EventWaitHandle> events = new Dictionary<IntPtr, EventWaitHandle>();

        /// <summary>
        /// Creates the named event, or opens it when it exists, and returns its handle.
        /// </summary>
        public static IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name)
        {
            var waitHandle = new EventWaitHandle(initialState, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, name);
            var handle = waitHandle.SafeWaitHandle.DangerousGetHandle();
            lock (events)
            {
                events[handle] = waitHandle;
            }
            return handle;
        }

        public static bool SetEvent(IntPtr handle)
        {
            EventWaitHandle waitHandle;
            lock (events)
            {
                if (!events.TryGetValue(handle, out waitHandle))
                {
                    return false;
                }
            }
            return waitHandle.Set();
        }
    }
}
