/*
 * Holds a fixed-point number as a long with 31 fractional bits, so a raw value of 2^31 means 1.0,
 * and provides conversions plus addition, subtraction and multiplication.
 */
using System;
using System.Diagnostics;

namespace Calsaria.Support.Maths {
    [DebuggerDisplay("{IntegerValue} ( {DoubleValue} )")]
    public class Q31 {
        private long _value;
        public long IntegerValue { get { return _value; } }
        public double DoubleValue { get { return (double)_value / (1L << _q); } }
        private readonly int _q = 31;

        public Q31(long value) {
            _value = value;
        }

        /// <summary>
        /// Values at or beyond ±2^32 clamp to the long limits; others scale by 2^31 and truncate
        /// toward zero, so 0.5 becomes 1073741824.
        /// </summary>
        public Q31(double value) {
            if (value >= (1L << (63 - _q))) _value = long.MaxValue;
            else if (value < -(1L << (63 - _q))) _value = long.MinValue;
            else _value = (long)(value * (1L << _q));
        }

        public static Q31 operator +(Q31 a, Q31 b) {
            return new Q31(a._value + b._value);
        }

        public static Q31 operator -(Q31 a, Q31 b) {
            return new Q31(a._value - b._value);
        }

        /// <summary>
        /// Each operand is halved until it fits in 32 bits, lowering q by one per shift so the
        /// product keeps its scale. Example: 2.0 (raw 2^32) needs two shifts to 2^30, q = 29; times
        /// 0.5 (2^30) gives 2^60 &gt;&gt; 29 = 2^31, which is 1.0.
        /// </summary>
        public static Q31 operator *(Q31 a, Q31 b) {
            int q = a._q;
            long av = a.IntegerValue;
            long bv = b.IntegerValue;

            while (av > Int32.MaxValue || av < Int32.MinValue) {
                av >>= 1;
                q--;
            }

            while (bv > Int32.MaxValue || bv < Int32.MinValue) {
                bv >>= 1;
                q--;
            }

            return new Q31(q >= 0 ? av * bv >> q : av * bv << -q);
        }

        /// <summary>
        /// The integer becomes the raw value, not a whole number, so 1 converts to 2^-31.
        /// </summary>
        public static implicit operator Q31(int value) {
            return new Q31((long)value);
        }

        public static implicit operator Q31(uint value) {
            return new Q31((long)value);
        }
    }
}
