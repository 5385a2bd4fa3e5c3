/*
 * Pairs a scheduled action code with the flow number it applies to, as one unit of queued work.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.Flow.Scheduler
{
    public class SchedulerJob
    {
        public SchedulerJob(SchedulerAction action, int flow)
        {
            Action = action;
            Flow = flow;
        }

        public SchedulerAction Action { get; set; }
        public int Flow { get; set; }
    }
}
