/*
 * Declares the info-provider and task contracts and a manager that drives tasks from one
 * background thread. Tasks can be added or removed from any thread through a locked list. IsReady
 * and MakeCall always run in order on the worker thread, and Stop cancels that thread and then
 * joins it.
 */
using System.Collections.Generic;
using System.Threading;

namespace Veltatec.Tools
{
    
    public interface IVeltatecInfoProvider
    {
        string GetChromatogramStoragePath();

        string GetDeviceComponents();

        string GetMethodStoragePath();
    }

    public interface ITask
    {
        bool IsReady();
        void MakeCall();
    }

    public interface ITaskManager
    {
        void AddTask(ITask task);

        void RemoveTask(ITask task);

        void Start();

        void Stop();
    }

    /// <summary>
    /// Checks its tasks every 100 ms on its own thread and runs those that are due.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        private readonly List<ITask> _tasks = new List<ITask>();
        private CancellationTokenSource _cts;
        private Thread _thread;

        public void AddTask(ITask task)
        {
            lock (_tasks) _tasks.Add(task);
        }

        public void RemoveTask(ITask task)
        {
            lock (_tasks) _tasks.Remove(task);
        }

        public void Start()
        {
            // The thread captures this local source, so its loop keeps watching its own token even
            // if _cts is later replaced.
            var cts = _cts = new CancellationTokenSource();
            _thread = new Thread(() =>
            {
                // WaitOne returns true once the token is cancelled, ending the loop. Otherwise it
                // times out after 100 ms and the pass runs.
                while (!cts.Token.WaitHandle.WaitOne(100))
                {
                    ITask[] tasks;
                    // Copying under the lock lets a task add or remove tasks from inside MakeCall
                    // without changing the array being iterated or holding the lock while tasks
                    // run.
                    lock (_tasks) tasks = _tasks.ToArray();
                    foreach (var task in tasks)
                        if (!cts.IsCancellationRequested && task.IsReady())
                            task.MakeCall();
                }
            }) { IsBackground = true, Name = "TaskManager" };
            _thread.Start();
        }

        /// <summary>
        /// Waits for a running task to finish.
        /// </summary>
        public void Stop()
        {
            // Because each task is checked for cancellation before it starts, only the task
            // already running finishes after Cancel, and Join blocks until it returns.
            _cts?.Cancel();
            _thread?.Join();
        }
    }
}
