/*
 * Runs samples through a second-order recursive (biquad) filter whose coefficients and output gain
 * are fixed at construction. Filter(double) uses two shared state values that carry over between
 * calls, so samples must be fed in time order. FilterDirectForm1 keeps its own input and output
 * histories, which Filter never touches. The float and array overloads all pass each sample
 * through Filter(double) in order.
 */
using System;
using System.Linq;

namespace Calsaria.Support.Maths {
    public class IirBiQuad : Filter {
        /// <summary>
        /// Immutable coefficient set; the output is divided by A0 and then multiplied by Gain.
        /// </summary>
        public struct BiQuadParameters {
            private double _b0; public double B0 { get { return _b0; } }
            private double _b1; public double B1 { get { return _b1; } }
            private double _b2; public double B2 { get { return _b2; } }
            private double _a0; public double A0 { get { return _a0; } }
            private double _a1; public double A1 { get { return _a1; } }
            private double _a2; public double A2 { get { return _a2; } }
            private double _gain; public double Gain { get { return _gain; } }

            public BiQuadParameters(double b0, double b1, double b2, double a0, double a1, double a2, double gain = 1.0) {
                _b0 = b0;
                _b1 = b1;
                _b2 = b2;
                _a0 = a0;
                _a1 = a1;
                _a2 = a2;
                _gain = gain;
            }
        }

        private IirBiQuad.BiQuadParameters _biq; public IirBiQuad.BiQuadParameters Biquads { get { return _biq; } }
        private double[] _x = new double[3];
        private double[] _y = new double[3];
        private double _z1;
        private double _z2;

        /// <summary>
        /// z seeds both state values of Filter; FilterDirectForm1 histories always start at zero.
        /// </summary>
        public IirBiQuad(IirBiQuad.BiQuadParameters biq, double z = 0) {
            _biq = biq;
            _z1 = z;
            _z2 = z;
        }

        public IirBiQuad(double b0, double b1, double b2, double a0, double a1, double a2, double gain = 1.0, double z = 0) : this(new IirBiQuad.BiQuadParameters(b0, b1, b2, a0, a1, a2, gain), z) { }

        public double Filter(double y) {
            // tmp is the internal state term; with B=(1,0,0), A=(1,-0.5,0), input 1 gives tmp 1
            // and output 1, and a following 0 gives tmp 0.5 and output 0.5.
            double tmp = (y - (_z1 * _biq.A1) - (_z2 * _biq.A2)) / _biq.A0;
            double yn = ((tmp * _biq.B0 + _z1 * _biq.B1 + _z2 * _biq.B2) * _biq.Gain);
            // _z2 must take the old _z1 before _z1 is overwritten, or the oldest sample is lost.
            _z2 = _z1;
            _z1 = tmp;
            return yn;
        }

        public double FilterDirectForm1(double x) {
            _x[2] = _x[1];
            _x[1] = _x[0];
            _x[0] = x;

            _y[2] = _y[1];
            _y[1] = _y[0];

            // Uses the inputs and outputs shifted in above.
            _y[0] = 1.0 / _biq.A0 * (_biq.B0 * _x[0] + _biq.B1 * _x[1] + _biq.B2 * _x[2] - _biq.A1 * _y[1] - _biq.A2 * _y[2]);

            return _y[0] * _biq.Gain;
        }

        public float Filter(float y) {
            return (float)this.Filter((double)y);
        }

        /// <summary>
        /// An empty array returns an empty array and leaves the state unchanged.
        /// </summary>
        public float[] Filter(params float[] y) {
            var count = y.Count();
            float[] result = new float[count];
            for (int i = 0; i < count; ++i) {
                result[i] = this.Filter(y[i]);
            }
            return result;
        }

        public double[] Filter(params double[] y) {
            var count = y.Count();
            double[] result = new double[count];
            for (int i = 0; i < count; ++i) {
                result[i] = this.Filter(y[i]);
            }
            return result;
        }
    }
}
