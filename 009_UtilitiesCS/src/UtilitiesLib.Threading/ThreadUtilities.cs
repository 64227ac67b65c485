using System;
using System.Threading;
using System.Threading.Tasks;

namespace UtilitiesLib.Threading
{
    public static class ThreadUtilities
    {
        /// <summary>
        /// Runs the function on a new single-threaded-apartment thread (as WPF windows and documents need).
        /// </summary>
        public static Task<T> StartSTATask<T>(Func<T> function)
        {
            var completion = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    completion.SetResult(function());
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            });
            thread.IsBackground = true;
            thread.TrySetApartmentState(ApartmentState.STA);
            thread.Start();
            return completion.Task;
        }
    }
}
