/*
 * Logarithm of the gamma function and the regularized upper incomplete gamma function Q(a, x),
 * which gives Fitab the probability that a chi-square as large as the fitted one arises by chance.
 * gammln uses the Lanczos series; gammq takes the power series of P(a, x) below x = a + 1 and the
 * continued fraction of Q(a, x) above it.
 */
using System;

namespace Calsaria.Support.Maths
{
    public class Gamma
    {
        const int ITMAX = 10000;
        const double EPS = 1.0e-15;
        const double FPMIN = 1.0e-300;

        static readonly double[] cof = { 76.18009172947146, -86.50532032941677, 24.01409824083091,
                                         -1.231739572450155, 0.1208650973866179e-2, -0.5395239384953e-5 };

        public static double gammln(double xx)
        {
            if (xx <= 0.0) throw new System.Exception("Bad argument in routine gammln");
            double x = xx, y = xx;
            double tmp = x + 5.5;
            tmp -= (x + 0.5) * Math.Log(tmp);
            double ser = 1.000000000190015;
            for (int j = 0; j < cof.Length; j++) ser += cof[j] / ++y;
            return -tmp + Math.Log(2.5066282746310005 * ser / x);
        }

        public static double gammq(double a, double x)
        {
            if (x < 0.0 || a <= 0.0) throw new System.Exception("Bad arguments in routine gammq");
            if (x == 0.0) return 1.0;
            if (x < a + 1.0) return 1.0 - gser(a, x);
            return gcf(a, x);
        }

        /// <summary>
        /// P(a, x) by its series.
        /// </summary>
        static double gser(double a, double x)
        {
            double gln = gammln(a);
            double ap = a;
            double del = 1.0 / a, sum = del;
            for (int n = 0; n < ITMAX; n++)
            {
                ++ap;
                del *= x / ap;
                sum += del;
                if (Math.Abs(del) < Math.Abs(sum) * EPS) break;
            }
            return sum * Math.Exp(-x + a * Math.Log(x) - gln);
        }

        /// <summary>
        /// Q(a, x) by its continued fraction in modified Lentz form.
        /// </summary>
        static double gcf(double a, double x)
        {
            double gln = gammln(a);
            double b = x + 1.0 - a, c = 1.0 / FPMIN, d = 1.0 / b, h = d;
            for (int i = 1; i < ITMAX; i++)
            {
                double an = -i * (i - a);
                b += 2.0;
                d = an * d + b;
                if (Math.Abs(d) < FPMIN) d = FPMIN;
                c = b + an / c;
                if (Math.Abs(c) < FPMIN) c = FPMIN;
                d = 1.0 / d;
                double del = d * c;
                h *= del;
                if (Math.Abs(del - 1.0) <= EPS) break;
            }
            return Math.Exp(-x + a * Math.Log(x) - gln) * h;
        }
    }
}
