/*
 * Per-worker ping counter and last response time, guarded by the worker's lock.
 */
using System;

namespace Veltatec.Flow.Watchdog
{
    internal class Status
    {
        public DateTime LastTimeResponse { get; set; }

        public uint CheckPoints { get; set; }
    }
}
