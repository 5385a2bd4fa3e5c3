/*
 * Declares create, read, update and delete for Scheduler entries; the lookup by id returns a
 * nullable Scheduler.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase;

public interface ISchedulerService
{
	List<Scheduler> SelectScheduler();

	Scheduler? SelectSchedulerById(Guid id);

	void UpdateScheduler(Scheduler value);

	void DeleteSchedulerById(Guid id);

	void CreateScheduler(Scheduler value);
}
