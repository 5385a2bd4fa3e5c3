/*
 * Contract for task data keyed by int id: create, read, update, delete, listing current tasks and
 * clearing all tasks.
 */
using Veltatec.DataBase.Models;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface ITaskDataService
    {
        List<TaskData> SelectCurrentTasks();
        TaskData SelectTaskDataById(int id);
        void UpdateTaskData(TaskData value);
        void DeleteTaskDataById(int id);
        void CreateTaskData(TaskData value);
        void ClearTasks();
    }
}
