/*
 * One queued unit of work: action, flow (-1 for the Close, Emergency and StopFlow jobs enqueued
 * here) and optional parameters.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Scheduler
{
    public class SchedulerJob
    {
        public SchedulerJob(SchedulerAction action, int flow, object parameters = null)
        {
            Action = action;
            Flow = flow;
            Parameters = parameters;
        }

        public SchedulerAction Action { get; set; }

        public int Flow { get; set; }

        public object Parameters { get; set; }
    }
}
