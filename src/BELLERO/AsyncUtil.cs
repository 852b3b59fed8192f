/*
 * Blocks the calling thread until the task finishes and returns its result; a faulted or cancelled
 * task throws an AggregateException from Wait.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    internal class AsyncUtil
    {
        public static T SyncWait<T>(Task<T> task)
        {
            task.Wait();
            if (task.Exception != null)
                throw task.Exception;
            return task.Result;
        }
    }
}
