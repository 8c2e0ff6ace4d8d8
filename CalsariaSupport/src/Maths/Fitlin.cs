/*
 * Fits measured points to a model that is a weighted sum of basis values, using weighted linear
 * least squares. A Funcs delegate returns the basis values at one x, and the static
 * ...ToApproximate methods supply ready sets for a line and for one to three harmonics. The
 * constructor keeps references to the caller's arrays, sets every sigma to 1 when none are given,
 * and sizes the parameters from the first basis vector. Fit then solves the normal equations for
 * the free parameters and fills A, Chisq and CoVar. CalculatePoint and TransformSinParameters read
 * those results afterwards.
 */
using System;
using System.Collections.Generic;

namespace Calsaria.Support.Maths
{
    public class Fitlin
    {
        /// <summary>
        /// Returns the basis values at one x. Every call must return the same number of values,
        /// because the constructor sizes A from the first call and Fit indexes each later result by
        /// that count.
        /// </summary>
        public delegate double[] Funcs(double xValue);


        /// <summary>
        /// _functionsCount is the number of basis values, and therefore the number of fitted
        /// parameters.
        /// </summary>
        private int _dataPointsCount, _functionsCount;
        /// <summary>
        /// These reference the caller's arrays directly. A null _sig is replaced by an array of
        /// 1.0, which gives every point equal weight.
        /// </summary>
        private double[] _x, _y, _sig;
        /// <summary>
        /// True where a parameter is fitted and false where Hold fixed it. Fit solves only for the
        /// true entries.
        /// </summary>
        private bool[] _ia;

        /// <summary>
        /// Returns the 'x' values used for curve fitting.
        /// </summary>
        public double[] RawValuesX
        {
            get { return _x; }
        }

        /// <summary>
        /// Returns the 'y' values used for curve fitting.
        /// </summary>
        public double[] RawValuesY
        {
            get { return _y; }
        }
        
        /// <summary>
        /// Used function for curve fitting.
        /// </summary>
        public Funcs Function { get; private set; }

        /// <summary>
        /// Function parameters.
        /// </summary>
        public double[] A { get; private set; }

        /// <summary>
        /// The covariance matrix
        /// </summary>
        public double[,] CoVar { get; private set; }

        /// <summary>
        /// x^2
        /// </summary>
        public double Chisq { get; private set; }


        /// <summary>
        /// Prepares calculation to approximate polynomial straight line.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <returns>List of values.</returns>
        public static double[] LineToApproximate(double x)
        {
            return new[] { 1.0, x };
        }

        /// <summary>
        /// Prepares calculation to approximate one period of trigonometric cosinus and sinus.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <returns>List of values.</returns>
        public static double[] SinToApproximate(double x)
        {
            // The model is y = A0·cos x + A1·sin x + A2. TransformSinParameters expects this
            // order: cos, sin, constant.
            return new[] {Math.Cos(x), Math.Sin(x), 1.0};
        }

        /// <summary>
        /// Prepares calculation to approximate two periods of trigonometric cosinus and sinus.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <returns>List of values.</returns>
        public static double[] Sin2ToApproximate(double x)
        {
            return new[] { Math.Cos(x), Math.Sin(x), 1.0,
                           Math.Cos(2.0 * x), Math.Sin(2.0 * x)};
        }

        /// <summary>
        /// Prepares calculation to approximate three periods of trigonometric cosinus and sinus.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <returns>List of values.</returns>
        public static double[] Sin3ToApproximate(double x)
        {
            // Besides three harmonics, the last basis value is x itself, which adds a linear trend
            // as an eighth parameter.
            return new[] { Math.Cos(x), Math.Sin(x), 1.0,
                           Math.Cos(2.0 * x), Math.Sin(2.0 * x),
                           Math.Cos(3.0 * x), Math.Sin(3.0 * x), x};
        }


        /// <summary>
        /// Calculates polynomial 'y' value using predefined function parameters.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <param name="function">Function to use.</param>
        /// <returns>'y' value.</returns>
        public double CalculatePoint(double x, Funcs function)
        {
            var value = 0.0;
            var afunc = function(x);
            // The loop runs over A.Length, so the function must return at least that many values.
            // If a function other than the fitted one is passed, the current A is still used.
            for (var i = 0; i < A.Length; ++i) value += A[i] * afunc[i];
            return value;
        }


        /// <summary>
        /// Calculates polynomial 'y' value using predefined function parameters.
        /// </summary>
        /// <param name="x">'x' value.</param>
        /// <returns>'y' value.</returns>
        public double CalculatePoint(double x)
        {
            return CalculatePoint(x, Function);
        }


        /// <summary>
        /// Parameters of trigonometric sinus in the form: y = a * sin(x+b) + y0
        /// </summary>
        /// <param name="a">Input function sin parameters. {A cos, A sin, y0}</param>
        /// <returns>Output function sin parameters. {amplitude, phase, yshif}</returns>
        public double[] TransformSinParameters(double[] a)
        {
            // Entries past index 2 are never written and stay 0.
            var b = new double[a.Length];


            // When both coefficients are zero there is no sine part, so amplitude and phase are
            // both left at 0.
            if ((a[0] == 0) && (a[1] == 0))
            {
                b[0] = a[0];
                b[1] = a[1];
            }
            else
            {
                // From A·sin(x+p) = A·sin p·cos x + A·cos p·sin x, the cos coefficient is A·sin p
                // and the sin coefficient is A·cos p, so atan2 of the two gives the phase.
                var par = Math.Atan2(a[0], a[1]);
                // The phase is folded into [-π/2, π/2] and the amplitude's sign absorbs the π
                // shift. For example, a = {1, -1, y0} gives atan2 = 3π/4, folded to -π/4, and
                // amplitude 1/sin(-π/4) = -√2.
                if (par < -Math.PI/2) par += Math.PI;
                else if (par > Math.PI/2) par -= Math.PI;
                b[0] = Math.Abs(a[0]) >= Math.Abs(a[1]) ? a[0]/Math.Sin(par) : a[1]/Math.Cos(par);
                b[1] = par;
            }

            b[2] = a[2];


            return b;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xx">'x' values of data points</param>
        /// <param name="yy">'y' values of data points</param>
        /// <param name="ssig">Standard deviations of each data point</param>
        /// <param name="function">Function to approximate data.</param>
        public Fitlin(double[] xx, double[] yy, double[] ssig, Funcs function)
        {
            _dataPointsCount = xx.Length;
            _x = xx;
            _y = yy;
            _sig = ssig;
            Function = function;


            // With no sigmas given, every point is weighted 1, so chi-square becomes a plain sum
            // of squared residuals.
            if (_sig == null)
            {
                _sig = new double[_x.Length];
                for (var i = 0; i < _sig.Length; ++i) _sig[i] = 1.0;
            }


            // At least one data point is needed. The length of the first basis vector fixes the
            // sizes of A, CoVar and _ia.
            _functionsCount = Function(_x[0]).Length;

            A = new double[_functionsCount];

            CoVar = new double[_functionsCount,_functionsCount];
            _ia = new bool[_functionsCount];

            // All parameters start free.
            for (var i = 0; i < _functionsCount; ++i) _ia[i] = true;
        }


        /// <summary>
        /// Holds the calculated parameter 'i' as value 'val'
        /// During the calculation it will be not recalculated.
        /// </summary>
        /// <param name="i">Parameter index.</param>
        /// <param name="val">Calculated parameter value.</param>
        private void Hold(int i, double val)
        {
            // For a held parameter, Fit subtracts A[i]·basis from each y instead of solving for
            // it.
            _ia[i] = false;
            A[i] = val;
        }

        /// <summary>
        /// Specifies that the parameter 'i' will be calculated during next calculation.
        /// </summary>
        /// <param name="i">Parameter index.</param>
        private void Free(int i)
        {
            _ia[i] = true;
        }

        private double SQR(double val)
        {
            return val*val;
        }

        private void SWAP(ref double a, ref double b)
        {
            var c = a;
            a = b;
            b = c;
        }

        /// <summary>
        /// Gauss-Jordan elimination with full pivoting, done in place. On return, a holds the
        /// inverse of the original a, and each column of b holds the solution for the matching
        /// right-hand side.
        /// </summary>
        private void GaussJ(ref double[,] a, ref double[,] b)
        {
            int i, icol = -1, irow = -1, j, k, l, m;
            int n = a.GetLength(0);
            int m2 = b.GetLength(1);
            double big, dum, pivinv;
            var indxc = new int[n];
            var indxr = new int[n];
            // ipiv counts how often each column has served as pivot. indxr and indxc record each
            // step's pivot row and column for the final unscrambling.
            var ipiv = new int[n];


            for (j = 0; j < n; j++)
            {
                ipiv[j] = 0;
            }
            for (i = 0; i < n; i++)
            {
                // Searches all rows and columns not yet pivoted for the largest absolute element,
                // which limits round-off growth.
                big = 0.0;
                for (j = 0; j < n; j++)
                    if (ipiv[j] != 1)
                        for (k = 0; k < n; k++)
                        {
                            if (ipiv[k] == 0)
                            {
                                if (Math.Abs(a[j, k]) >= big)
                                {
                                    big = Math.Abs(a[j, k]);
                                    irow = j;
                                    icol = k;
                                }
                            }
                        }
                ++(ipiv[icol]);
                // Swapping rows moves the pivot onto the diagonal at [icol, icol]. The column
                // permutation this implies is undone at the end.
                if (irow != icol)
                {
                    for (l = 0; l < n; l++) SWAP(ref a[irow, l], ref a[icol, l]);
                    for (l = 0; l < m2; l++) SWAP(ref b[irow, l], ref b[icol, l]);
                }
                indxr[i] = irow;
                indxc[i] = icol;
                // An exactly zero pivot means the equations have no unique solution.
                if (a[icol, icol] == 0.0)
                {
                    throw new Exception("gaussj: Singular Matrix");
                }
                pivinv = 1.0/a[icol, icol];
                // Setting the pivot to 1 before scaling builds the inverse in the same storage as
                // a.
                a[icol, icol] = 1.0;
                for (l = 0; l < n; l++) a[icol, l] *= pivinv;
                for (l = 0; l < m2; l++) b[icol, l] *= pivinv;
                // Eliminates the pivot column from every other row and applies the same row
                // operation to b.
                for (m = 0; m < n; m++)
                    if (m != icol)
                    {
                        dum = a[m, icol];
                        a[m, icol] = 0.0;
                        for (l = 0; l < n; l++) a[m, l] -= a[icol, l]*dum;
                        for (l = 0; l < m2; l++) b[m, l] -= b[icol, l]*dum;
                    }
            }


            // Undoes the column interchanges in reverse order, restoring the inverse's column
            // order.
            for (l = n - 1; l >= 0; l--)
            {
                if (indxr[l] != indxc[l])
                {
                    for (k = 0; k < n; k++)
                    {
                        SWAP(ref a[k, indxr[l]], ref a[k, indxc[l]]);
                    }
                }
            }
        }


        /// <summary>
        /// Fit function to 'x' and 'y' data.
        /// </summary>
        public void Fit()
        {
            int i, j, k, l, m;
            double ym, wt, sum, sig2i;
            var ma = 0;


            // ma counts the free parameters.
            for (j = 0; j < _functionsCount; ++j) if (_ia[j]) ma++;


            if (ma == 0) throw new Exception("lfit: no parameters to be fitted");


            // beta is the normal-equation matrix and atry its right-hand side, both sized for the
            // free parameters only.
            var beta = new double[ma,ma];
            var atry = new double[ma,1];

            var afunc = new double[_functionsCount];


            for (i = 0; i < _dataPointsCount; i++)
            {
                afunc = Function(_x[i]);
                ym = _y[i];
                // When any parameter is held, its contribution is removed from y, so the free
                // parameters are fitted to the remainder.
                if (ma < _functionsCount)
                {
                    for (j = 0; j < _functionsCount; j++)
                    {
                        // Subtract out fixed parameters.
                        if (!_ia[j]) ym -= A[j]*afunc[j];
                    }
                }


                // The weight is 1/σ². A point with sigma 2 gets a quarter of the weight of a point
                // with sigma 1.
                sig2i = 1.0/SQR(_sig[i]);

                // j and k index free parameters only, while l and m index all basis functions.
                // Only the lower triangle (m ≤ l) of beta is accumulated here.
                for (j = 0, l = 0; l < _functionsCount; l++)
                {
                    if (_ia[l])
                    {
                        wt = afunc[l]*sig2i;
                        for (k = 0, m = 0; m <= l; m++)
                            if (_ia[m]) beta[j,k++] += wt*afunc[m];
                        atry[j++,0] += ym*wt;
                    }
                }
            }


            // Mirrors the lower triangle so GaussJ receives the full symmetric matrix.
            for (j = 1; j < ma; j++)
            {
                for (k = 0; k < j; k++) beta[k,j] = beta[j,k];
            }


            // After GaussJ, atry holds the free parameters and beta holds the inverse of the
            // normal matrix, which becomes the covariance below.
            GaussJ(ref beta,ref atry);

            // Free parameters are written back in order. Held ones keep their Hold value.
            for (j = 0, l = 0; l < _functionsCount; l++)
            {
                if (_ia[l]) A[l] = atry[j++,0];
            }


            // Chi-square uses all parameters, held and free, against the original y values.
            Chisq = 0.0;
            for (i = 0; i < _dataPointsCount; i++)
            {
                afunc = Function(_x[i]);
                sum = 0.0;
                for (j = 0; j < _functionsCount; j++) sum += A[j]*afunc[j];
                Chisq += SQR((_y[i] - sum)/_sig[i]);
            }


            for (j = 0; j < ma; j++)
            {
                for (k = 0; k < ma; k++)
                    CoVar[j,k] = beta[j,k];
            }

            // Clears the rows and columns beyond the compact ma×ma block.
            for (i = ma; i < _functionsCount; i++)
            {
                for (j = 0; j <= i; j++) CoVar[i,j] = CoVar[j,i] = 0.0;
            }


            // Expands the compact covariance to full size. Working from the last index backward,
            // each free parameter's row and column move from position k to its own index j. For
            // example, with three functions and only the middle one held, index 1 swaps with 2,
            // index 0 stays, and row and column 1 end up zero.
            k = ma - 1;
            for (j = _functionsCount - 1; j >= 0; j--)
            {
                if (_ia[j])
                {
                    for (i = 0; i < _functionsCount; i++) SWAP(ref CoVar[i, k], ref CoVar[i, j]);
                    for (i = 0; i < _functionsCount; i++) SWAP(ref CoVar[k, i], ref CoVar[j, i]);
                    k--;
                }
            }
        }


        /// <summary>
        /// Checks if the data are basically valid.
        /// </summary>
        /// <returns>True if all data are valid.</returns>
        public bool AreValuesValid()
        {
            // Only NaN and infinity are rejected. Zero sigmas pass this check.
            foreach (var x in _x)
            {
                if (double.IsNaN(x) || double.IsInfinity(x)) return false;
            }
            foreach (var y in _y)
            {
                if (double.IsNaN(y) || double.IsInfinity(y)) return false;
            }
            foreach (var s in _sig)
            {
                if (double.IsNaN(s) || double.IsInfinity(s)) return false;
            }
            return true;
        }

    }
}
