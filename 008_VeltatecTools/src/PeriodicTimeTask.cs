using System;

namespace Veltatec.Tools
{
    public class PeriodicTimeTask : ITask
    {
        private readonly TimeSpan _period;
        private DateTime _lastCall;
        private readonly Action _task;
        private readonly DateTime _startTime;

        /// <summary>
        /// Moves startTime forward in whole periods until it is no more than one period behind now.
        /// For example, with a 10-minute period, a 09:00 start and now at 09:25, startTime becomes
        /// 09:20 and the first call falls due at 09:30. A future start sets _lastCall one period
        /// before it, so the first call falls due at startTime.
        /// </summary>
        public PeriodicTimeTask(TimeSpan period, Action task, DateTime startTime)
        {
            DateTime now = DateTime.Now;
            while ((startTime + period) < now)
                startTime += period;
            _period = period;
            _startTime = startTime;
            _lastCall = startTime;
            if (startTime > now)
                _lastCall -= period;
            _task = task;
        }

        public bool IsReady()
        {
            DateTime now = DateTime.Now;

            if (now < _startTime)
            {
                _lastCall = _startTime - _period;
                return false;
            }

            // If the clock was set back, _lastCall steps back too, so the task doesn't stall until
            // the old time returns.
            while (_lastCall > now)
                _lastCall -= _period;

            return ((_lastCall + _period) <= now);
        }

        public void MakeCall()
        {
            // _lastCall advances by one period rather than jumping to now, so after a long gap
            // each later check makes one of the missed runs.
            _lastCall += _period;
            _task();
        }
    }
}
