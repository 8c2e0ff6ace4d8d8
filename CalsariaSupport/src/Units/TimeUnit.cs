/*
 * Lists time units as power-of-two flag values, each with a TimeUnitAttribute whose last argument
 * is the unit's length in TimeSpan ticks.
 */
#region Imports

using System;

#endregion

namespace Calsaria.Support.Units
{
    /// <summary>
    /// Available time units
    /// </summary>
    [Flags]
    public enum TimeUnit
    {
        /// <summary>
        /// One day is 24 * 60 * 60 * 10,000,000 = 864,000,000,000 ticks, as a tick is 100 ns.
        /// </summary>
        [TimeUnitAttribute("d", "", "Time_Day", 1 * 24 * 60 * 60 * (long)TimeSpan.TicksPerSecond)]
        Day = 16,

        [TimeUnitAttribute("hr", "", "Time_Hour", 1 * 60 * 60 * (long)TimeSpan.TicksPerSecond)]
        Hour = 8,

        [TimeUnitAttribute("min", "", "Time_Minute", 1 * 60 * (long)TimeSpan.TicksPerSecond)]
        Minute = 4,

        [TimeUnitAttribute("s", "", "Time_Second", 1 * (long)TimeSpan.TicksPerSecond)]
        Second = 2,

        [TimeUnitAttribute("ms", "", "Time_Millisecond", 1 * (long)TimeSpan.TicksPerMillisecond)]
        Millisecond = 1
    }
}
