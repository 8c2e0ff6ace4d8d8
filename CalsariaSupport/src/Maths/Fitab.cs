/*
 * Fits the straight line y = A + B·x by least squares and evaluates it with CalculatePoint. All
 * fitting happens in the constructors, which set the parameter errors Siga and Sigb and the
 * residual sum Chi2. The weighted form weights each point by 1/σ² and adds Q from Gamma.gammq; the
 * unweighted form estimates Sigdat from the residuals instead.
 */
using System;

namespace Calsaria.Support.Maths {
    public class Fitab {
        private int _ndata;
        public double A { get; private set; }
        public double B { get; private set; }
        public double Siga { get; private set; }
        public double Sigb { get; private set; }
        public double Chi2 { get; private set; }
        public double Q { get; private set; }
        public double Sigdat { get; private set; }
        /// <summary>
        /// References to the caller's arrays, not copies; _ndata comes from the x length, so the
        /// other arrays must be at least as long.
        /// </summary>
        private double[] _x, _y, _sig;

        public double CalculatePoint(double x) {
            return A + B * x;
        }

        public Fitab(double[] xx, double[] yy, double[] ssig) {
            _ndata = xx.Length;
            _x = xx;
            _y = yy;
            _sig = ssig;
            Chi2 = 0.0;
            Q = 1.0;
            Sigdat = 0.0;

            int i;
            double wt, t, sxoss;
            double sx = 0.0, sy = 0.0;
            double ss = 0.0, sxx = 0.0;
            B = 0.0;

            for (i = 0; i < _ndata; i++) {
                wt = 1.0 / (_sig[i] * _sig[i]);
                ss += wt;
                sx += _x[i] * wt;
                sy += _y[i] * wt;
            }

            sxoss = sx / ss;
            // x is centred on its weighted mean before sxx and B are summed; if every x is equal,
            // sxx is zero and B becomes infinite or NaN.
            for (i = 0; i < _ndata; i++) {
                t = (_x[i] - sxoss) / _sig[i];
                sxx += t * t;
                B += t * _y[i] / _sig[i];
            }
            B /= sxx;
            A = (sy - sx * B) / ss;
            Siga = Math.Sqrt((1.0 + sx * sx / (ss * sxx)) / ss);
            Sigb = Math.Sqrt(1.0 / sxx);
            for (i = 0; i < _ndata; i++) {
                t = (_y[i] - A - B * _x[i]) / _sig[i];
                Chi2 += t * t;
            }
            // With two or fewer points Q keeps its starting value 1.0.
            if (_ndata > 2) {
                Q = Gamma.gammq(0.5 * (_ndata - 2), 0.5 * Chi2);
            }
        }

        // fit with sigma = 1.0
        public Fitab(double[] xx, double[] yy) {
            _ndata = xx.Length;
            _x = xx;
            _y = yy;
            _sig = xx;
            Chi2 = 0.0;
            Q = 1.0;
            Sigdat = 0.0;

            int i;
            double ss, t;
            double sxoss;
            double sx = 0.0, sy = 0.0;
            double sxx = 0.0;
            B = 0.0;
            // Example: x = {0,1,2}, y = {1,3,5} gives mean 1, t = −1, 0, 1, sxx = 2, B = 4/2 = 2,
            // A = (9 − 3·2)/3 = 1 and Chi2 = 0.
            for (i = 0; i < _ndata; i++) {
                sx += _x[i];
                sy += _y[i];
            }
            ss = _ndata;
            sxoss = sx / ss;
            for (i = 0; i < _ndata; i++) {
                t = _x[i] - sxoss;
                sxx += t * t;
                B += t * _y[i];
            }
            B /= sxx;
            A = (sy - sx * B) / ss;
            Siga = Math.Sqrt((1.0 + sx * sx / (ss * sxx)) / ss);
            Sigb = Math.Sqrt(1.0 / sxx);
            for (i = 0; i < _ndata; i++) {
                t = _y[i] - A - B * _x[i];
                Chi2 += t * t;
            }
            if (_ndata > 2) {
                Sigdat = Math.Sqrt(Chi2 / (_ndata - 2));
            }
            // The errors are scaled by the residual estimate Sigdat; with two or fewer points it
            // stays 0, so Siga and Sigb become 0.
            Siga *= Sigdat;
            Sigb *= Sigdat;
        }
    }
}
