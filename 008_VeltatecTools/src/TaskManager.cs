namespace Veltatec.Tools
{
    
    public interface IVeltatecInfoProvider
    {
        string GetChromatogramStoragePath();

        string GetDeviceComponents();

        string GetMethodStoragePath();
    }

    /// <summary>
    /// A task reports whether it is due; the manager then calls MakeCall, which advances its
    /// schedule.
    /// </summary>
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
}
