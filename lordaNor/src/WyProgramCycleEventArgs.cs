/*
 * Event data carrying one program cycle's time, fixed at construction.
 */
using System;

namespace lordaNor
{
    public class WyProgramCycleEventArgs : EventArgs
    {
        public DateTime CycleTime { get; private set; }

        public WyProgramCycleEventArgs(DateTime cycleTime)
        {
            CycleTime = cycleTime;
        }
    }
}
