/*
 * Minimum zone fit after ISO 1101: the straight line y = a + b·x (straightness) or the plane
 * z = a + b·y - c·x (flatness, the form CLinearRegression uses) for which the band between the
 * highest and the lowest point, measured along y or z, is as narrow as possible. The width of that
 * band is a convex function of the slopes, so it is minimised by golden section search around the
 * regression slopes handed in (for the plane: over b, each step minimising over c). a is then
 * placed in the middle of the band.
 */
using System;

namespace Calsaria.Support.Maths
{
    public class CISO1101
    {
        /// <summary>
        /// Undefined point index, used by CLine and CTriangle
        /// </summary>
        public const int _undf = -1;

        private const double Golden = 0.61803398874989485;
        private const int Iterations = 100;

        private double[] m_dCoeff = new double[3];
        private readonly double[] m_dZ;
        private readonly double[] m_dU;
        private readonly double[] m_dV;

        public CISO1101(double[] X, double[] Y, int nNoOfSteps, double dA, double dB)
        {
            m_dZ = new double[nNoOfSteps];
            m_dU = new double[nNoOfSteps];
            m_dV = new double[nNoOfSteps];
            for (int i = 0; i < nNoOfSteps; i++)
            {
                m_dZ[i] = Y[i];
                m_dU[i] = X[i];
            }
            Fit(dA, dB, 0.0);
        }

        public CISO1101(double[] X, double[] Y, double[] Z, int nNoOfSteps, double dA, double dB, double dC)
        {
            m_dZ = new double[nNoOfSteps];
            m_dU = new double[nNoOfSteps];
            m_dV = new double[nNoOfSteps];
            for (int i = 0; i < nNoOfSteps; i++)
            {
                m_dZ[i] = Z[i];
                m_dU[i] = Y[i];
                m_dV[i] = -X[i];
            }
            Fit(dA, dB, dC);
        }

        private void Fit(double dA, double dB, double dC)
        {
            double dZone0 = Zone(dB, dC, out double dMiddle);
            double dWidthB = SearchWidth(m_dU, dZone0);
            double dWidthC = SearchWidth(m_dV, dZone0);

            double dBestB = dB;
            double dBestC = dC;
            if (dWidthB > 0.0 || dWidthC > 0.0)
            {
                Func<double, double> bestC = b => dWidthC > 0.0 ? Minimise(c => Zone(b, c, out _), dC, dWidthC) : dC;
                dBestB = dWidthB > 0.0 ? Minimise(b => Zone(b, bestC(b), out _), dB, dWidthB) : dB;
                dBestC = bestC(dBestB);
            }

            if (Zone(dBestB, dBestC, out double dBestMiddle) <= dZone0)
                m_dCoeff = new[] { dBestMiddle, dBestB, dBestC };
            else
                m_dCoeff = new[] { dMiddle, dB, dC };
        }

        /// <summary>
        /// Half width of the slope interval to search: beyond it the band is wider than at the start.
        /// </summary>
        private static double SearchWidth(double[] u, double dZone0)
        {
            if (u.Length == 0) return 0.0;
            double dRange = 0.0;
            double dMin = u[0], dMax = u[0];
            foreach (double d in u)
            {
                dMin = Math.Min(dMin, d);
                dMax = Math.Max(dMax, d);
            }
            dRange = dMax - dMin;
            return dRange > 0.0 && dZone0 > 0.0 ? 4.0 * dZone0 / dRange : 0.0;
        }

        /// <summary>
        /// Width of the band of the residuals z - b·u - c·v; dMiddle is the centre of the band.
        /// </summary>
        private double Zone(double b, double c, out double dMiddle)
        {
            double dMin = double.MaxValue, dMax = double.MinValue;
            for (int i = 0; i < m_dZ.Length; i++)
            {
                double r = m_dZ[i] - b * m_dU[i] - c * m_dV[i];
                dMin = Math.Min(dMin, r);
                dMax = Math.Max(dMax, r);
            }
            dMiddle = (dMax + dMin) / 2.0;
            return dMax - dMin;
        }

        private static double Minimise(Func<double, double> f, double dCenter, double dHalfWidth)
        {
            double lo = dCenter - dHalfWidth, hi = dCenter + dHalfWidth;
            double x1 = hi - Golden * (hi - lo), x2 = lo + Golden * (hi - lo);
            double f1 = f(x1), f2 = f(x2);
            for (int i = 0; i < Iterations; i++)
            {
                if (f1 <= f2)
                {
                    hi = x2; x2 = x1; f2 = f1;
                    x1 = hi - Golden * (hi - lo); f1 = f(x1);
                }
                else
                {
                    lo = x1; x1 = x2; f1 = f2;
                    x2 = lo + Golden * (hi - lo); f2 = f(x2);
                }
            }
            return (lo + hi) / 2.0;
        }

        public double Get_Coeff_a()
        {
            return m_dCoeff[0];
        }

        public double Get_Coeff_b()
        {
            return m_dCoeff[1];
        }

        public double Get_Coeff_c()
        {
            return m_dCoeff[2];
        }

        public double GetISO1101PhiX()
        {// Tilt angle to the x-axis
            return Math.Atan(m_dCoeff[2]);
        }

        public double GetISO1101PhiY()
        {// Tilt angle to the y-axis
            return Math.Atan(m_dCoeff[1]);
        }
    }
}
