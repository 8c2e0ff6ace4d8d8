/*
 * Runs one second-order IIR section in Q31 fixed point, one sample per Filter call, keeping two
 * delay values between calls. Coefficients and gain come from a BiQuadParametersQ31 or are
 * converted from doubles, and the delays start at a given value or at zero.
 */
namespace Calsaria.Support.Maths {
    public class IirBiQuadQ31 {
        public struct BiQuadParametersQ31 {
            private Q31 _b0; public Q31 B0 { get { return _b0; } }
            private Q31 _b1; public Q31 B1 { get { return _b1; } }
            private Q31 _b2; public Q31 B2 { get { return _b2; } }
            private Q31 _a0; public Q31 A0 { get { return _a0; } }
            private Q31 _a1; public Q31 A1 { get { return _a1; } }
            private Q31 _a2; public Q31 A2 { get { return _a2; } }
            private Q31 _gain; public Q31 Gain { get { return _gain; } }

            public BiQuadParametersQ31(Q31 b0, Q31 b1, Q31 b2, Q31 a0, Q31 a1, Q31 a2, Q31 gain) {
                _b0 = b0;
                _b1 = b1;
                _b2 = b2;
                _a0 = a0;
                _a1 = a1;
                _a2 = a2;
                _gain = gain;
            }
        }

        private IirBiQuadQ31.BiQuadParametersQ31 _biq; public IirBiQuadQ31.BiQuadParametersQ31 Biquads { get { return _biq; } }
        private Q31[] _x = new Q31[3];

        private Q31[] _y = new Q31[3];

        private Q31 _z1;

        private Q31 _z2;

        /// <summary>
        /// z seeds both delay values, so the filter can start from a chosen level instead of zero.
        /// </summary>
        public IirBiQuadQ31(IirBiQuadQ31.BiQuadParametersQ31 biq, Q31 z) {
            _biq = biq;
            _z1 = z;
            _z2 = z;
            _x[0] = new Q31(0);
            _x[1] = new Q31(0);
            _x[2] = new Q31(0);
            _y[0] = new Q31(0);
            _y[1] = new Q31(0);
            _y[2] = new Q31(0);
        }

        public IirBiQuadQ31(Q31 b0, Q31 b1, Q31 b2, Q31 a0, Q31 a1, Q31 a2, Q31 gain)
            : this(new BiQuadParametersQ31(b0, b1, b2, a0, a1, a2, gain), new Q31(0)) { }

        public IirBiQuadQ31(double b0, double b1, double b2, double a0, double a1, double a2, double gain)
            : this(new BiQuadParametersQ31(new Q31(b0), new Q31(b1), new Q31(b2), new Q31(a0), new Q31(a1), new Q31(a2), new Q31(gain)), new Q31(0)) { }

        public Q31 Filter(Q31 x) {
            Q31 tmp;

            // Feedback half: the input scaled by A0, minus the delayed values weighted by A1 and
            // A2, gives the new intermediate value.
            tmp = x * _biq.A0;
            tmp -= _z1 * _biq.A1;
            tmp -= _z2 * _biq.A2;

            // Feed-forward half: the output mixes that new value with the same two delayed values.
            Q31 yn = tmp * _biq.B0;
            yn += _z1 * _biq.B1;
            yn += _z2 * _biq.B2;

            // A raw zero gain skips the multiply, so a gain of 0 leaves the output unscaled rather
            // than silencing it.
            if (_biq.Gain.IntegerValue != 0) {
                yn *= _biq.Gain;
            }

            // The delays shift only after the output is formed, so both halves above used the
            // previous values.
            _z2 = _z1;
            _z1 = tmp;
            return yn;
        }
    }
}
