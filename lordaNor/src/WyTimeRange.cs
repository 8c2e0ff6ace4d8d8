/*
 * Models a span between a start and a stop DateTime held in two mutable fields. It exposes the
 * span's length, formatted endpoints, in-place shifting and the overlap with another range.
 * Equality and hashing compare both endpoints. Static helpers convert between milliseconds and the
 * 100-nanosecond ticks used by DateTime and TimeSpan.
 */
using System;
using System.Linq;
using System.Globalization;

namespace lordaNor
{
    public class WyTimeRange
    {
        // [NOTE] This class doesn't do validation on its startTime and stopTime members. When we start comparing and
        //  updating ranges, if startTime.IsAfter(stopTime) is true, then funky things will start happening..

        //############
        #region MEMBERS

        //VVVVVVVVVVVV
        private DateTime _startTime;

        public DateTime StartTime
        {
           get { return _startTime; }
           set { _startTime = value; }
        }

        private DateTime _stopTime;

        public DateTime StopTime
        {
           get { return _stopTime; }
           set { _stopTime = value; }
        }

        //^^^^^^^^^^^^

        public TimeSpan Length
        {
            get { return (_stopTime - _startTime); }
        }

        #endregion

        //############
        #region CONSTRUCTORS

        public WyTimeRange()
        {
            this.StartTime = DateTime.MinValue;
            this.StopTime = DateTime.MinValue;
        }

        /// <summary>
        /// Chaining to the parameterless constructor first sets both ends to MinValue, and the body
        /// then overwrites them.
        /// </summary>
        public WyTimeRange(DateTime startTime, DateTime stopTime)
            : this()
        {
            _startTime = startTime;
            _stopTime = stopTime;
        }

        #endregion

        //############
        #region METHODS

        public string StartTimeToString()
        {
            // It's nicer sometimes to get a display time down to hundredths of a second
            return (this.StartTime.ToString((DateTimeFormatInfo.CurrentInfo).ShortDatePattern + " HH:mm:ss.ff"));
        }

        public string StopTimeToString()
        {
            // Uses the culture's default format, so unlike StartTimeToString it drops fractional
            // seconds.
            return (this.StopTime.ToString());
        }

        //------------

        public void Offset(TimeSpan offsetTime)
        {
            // Both ends move by the same amount, so Length stays the same. DateTime addition
            // throws if either end passes MinValue or MaxValue.
            _startTime = _startTime + offsetTime;
            _stopTime = _stopTime + offsetTime;
        }

        //------------

        public TimeSpan GetOverlappingLength(WyTimeRange timeRange)
        {
            // Earliest stop minus latest start. For example, 10:00–10:30 against 10:20–11:00 gives
            // 10:30 − 10:20 = 10 minutes.
            long overlap = Math.Min(this.StopTime.Ticks, timeRange.StopTime.Ticks) -
                Math.Max(this.StartTime.Ticks, timeRange.StartTime.Ticks);

            // Disjoint or merely touching ranges give zero or a negative difference, which is
            // clamped to a zero TimeSpan.
            return (TimeSpan.FromTicks(overlap > 0 ? overlap : 0));
        }

        //---------------------------
        // Static methods

        public static long MillisecondsToTicks(double milliseconds)
        {
            // A tick is 100 ns, so each millisecond is 10,000 ticks. The cast truncates toward
            // zero, so 1.5 ms gives 15,000 ticks.
            return ((long)(milliseconds * 10000d));
        }

        public static double TicksToMilliseconds(long ticks)
        {
            return ((double)ticks / 10000d);
        }

        public override bool Equals(object that)
        {
            if (that is WyTimeRange) {
                WyTimeRange thatTimeRange = (WyTimeRange)that;
                return (thatTimeRange.StartTime == StartTime && thatTimeRange.StopTime == StopTime);
            }
            else return false;
        }

        public override int GetHashCode()
        {
            // The product wraps in an unchecked context and the cast keeps only the low 32 bits.
            // Equal ranges still hash alike.
            return (int)(this.StartTime.Ticks * this.StopTime.Ticks);
        }

        //---------

        public enum ComparisonResult
        {
            EqualsTimerange,
            BeforeTimerange,
            AfterTimerange,
            GrazeBeginning,
            GrazeEnd,
            InsideTimerange,
            AroundTimerange
        };

        #endregion
    }// Closes the class definition
}// Closes the namespace declaration
