using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Scheduler;
using Xunit;

namespace Veltatec.Tests
{
    // The scheduler, its queue and CoreLogic's workers as the Flow service wires them; every job
    // stops at the registration check, which the workstation stand-in always answers "not registered".
    [Collection("MariaDB")]
    public class SchedulerTests : IDisposable
    {
        private readonly LogicRig _rig = new LogicRig(600);

        public void Dispose() => _rig.Dispose();

        /// <summary>
        /// Runs the scheduler with automation on until the queue holds at least count jobs, then
        /// drains the queue so the next run starts empty. It may return more than count.
        /// </summary>
        private List<SchedulerJob> RunScheduler(SchedulerQueue queue, bool sequential, int count)
        {
            _rig.Options(s => { s.IsAutomationEnabled = true; s.IsSequentialMode = sequential; });
            var scheduler = new Scheduler.Scheduler(_rig.Log, queue, LogicRig.Open);
            scheduler.Start(2, false);
            LogicRig.Until(() => queue.CountJobs() >= count);
            scheduler.Stop();
            var jobs = new List<SchedulerJob>();
            for (var job = queue.DequeueJobs(); job != null; job = queue.DequeueJobs())
                jobs.Add(job);
            return jobs;
        }

        [Fact]
        public void TimedJobAndSequenceAreQueuedInOrderAndWorkersStopThemAtRegistration()
        {
            using (var db = LogicRig.Open())
            {
                // Only the schedules added below may fire.
                foreach (var task in db.Scheduler.SelectScheduler())
                    db.Scheduler.DeleteSchedulerById(task.Id);
                db.Scheduler.CreateScheduler(new Veltatec.DataBase.Models.Scheduler { Id = Guid.NewGuid(), SecondStr = "*", ActionCode = SchedulerAction.Conditioning });
                // Inserted out of flow order. The sequence is expected to be queued by flow as 0,
                // 1, 2.
                foreach (var flow in new[] { 2, 0, 1 })
                    db.Scheduler.CreateScheduler(new Veltatec.DataBase.Models.Scheduler { Id = Guid.NewGuid(), IsSequential = true, ActionCode = SchedulerAction.AnalysisGost3137172008, FlowNumber = flow });
            }
            var queue = new SchedulerQueue();
            var timed = RunScheduler(queue, false, 1);
            Assert.All(timed, x => Assert.Equal(SchedulerAction.Conditioning, x.Action));
            var sequence = RunScheduler(queue, true, 3);
            Assert.Equal(new[] { 0, 1, 2 }, sequence.Take(3).Select(x => x.Flow));
            Assert.All(sequence, x => Assert.Equal(SchedulerAction.AnalysisGost3137172008, x.Action));

            // The wait below counts exactly the jobs enqueued by hand, so automation is switched
            // off first.
            _rig.Options(s => s.IsAutomationEnabled = false);
            var core = new CoreLogic(_rig.Workstation, new Scheduler.Scheduler(_rig.Log, queue, LogicRig.Open), () => _rig.Task(_rig.Log, queue), queue, LogicRig.Open);
            core.Start(false, false);
            var jobs = timed.Concat(sequence).ToList();
            jobs.ForEach(queue.EnqueueJob);
            // Every job must log its abort, and no current task may remain, before stopping.
            LogicRig.Until(() => Lines().Count(x => x.EndsWith("прервано.")) == jobs.Count && !Tasks().Any());
            core.Stop();
            var started = Lines().Where(x => x.StartsWith("Выполняется задание")).ToList();
            // The log tag shows the flow one-based.
            Assert.Equal(jobs.Select(x => $"[{x.Action}-{x.Flow + 1}]").OrderBy(x => x), started.Select(x => x.Split(' ')[2].TrimEnd('.')).OrderBy(x => x));
            // Two distinct last words: the jobs ran on both workers.
            Assert.Equal(2, started.Select(x => x.Split(' ').Last()).Distinct().Count());
        }

        private List<string> Lines()
        {
            // Workers append concurrently, so the lines are copied under the log's lock.
            lock (_rig.Log.Lines)
                return _rig.Log.Lines.ToList();
        }

        private static List<TaskData> Tasks()
        {
            using (var db = LogicRig.Open())
                return db.TaskData.SelectCurrentTasks();
        }

        [Fact]
        public void EmergencyShutdownRunsOnTheReservedWorker()
        {
            var queue = new SchedulerQueue();
            var logs = new List<ListLogger>();
            // Each worker the factory creates logs into its own ListLogger. The emergency job is
            // expected in the last one.
            var core = new CoreLogic(_rig.Workstation, new Scheduler.Scheduler(_rig.Log, queue, LogicRig.Open),
                () => { var log = new ListLogger(); logs.Add(log); return _rig.Task(log, queue); }, queue, LogicRig.Open);
            queue.EnqueueJob(new SchedulerJob(SchedulerAction.ChangeFlow, 0));
            core.EmergencyShutdown();
            LogicRig.Until(() => logs.Last().Has("прервано."));
            core.Stop();
            Assert.StartsWith($"Выполняется задание [{SchedulerAction.Emergency}-0]", logs.Last().Lines[0]);
            // The queued ChangeFlow job never starts: every other worker's log stays empty.
            Assert.All(logs.Take(logs.Count - 1), x => Assert.Empty(x.Lines));
        }
    }
}
