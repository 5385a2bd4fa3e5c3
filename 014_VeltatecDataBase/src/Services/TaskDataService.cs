/*
 * Stores task records in mtaskdata with create, read, update and delete by integer id. It lists
 * all rows as the current tasks and can clear the table in one statement.
 */
using System.Collections.Generic;
using System.Globalization;
using NPoco;
using Veltatec.DataBase.Extensions;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase.Services
{
    public class TaskDataService : TableService, ITaskDataService
    {
        public TaskDataService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public void CreateTaskData(TaskData value)
        {
            Db.Insert(value);
        }

        public void DeleteTaskDataById(int id)
        {
            Db.Delete<TaskData>(id);
        }

        public List<TaskData> SelectCurrentTasks()
        {
            // Every stored row is returned with no filter, so the table itself is the current task
            // list.
            return Db.Fetch<TaskData>();
        }

        public TaskData SelectTaskDataById(int id)
        {
            return Db.SingleOrDefaultById<TaskData>((object)id);
        }

        public void UpdateTaskData(TaskData value)
        {
            Db.Update(value);
        }

        public void ClearTasks()
        {
            Db.Execute("DELETE FROM `mtaskdata` WHERE 1=1;");
        }
    }
}
