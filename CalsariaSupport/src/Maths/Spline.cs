using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Calsaria.Support.Maths
{
	public class Spline : ISpline
	{
		public const double DefaultPValue = double.PositiveInfinity;
		private double[] _a;
		private double[] _b;
		private double[] _c;
		private double[] _d;
		private double[] _yy;

		/// <summary>
		/// Points of the interpolation table
		/// The X value of the first point is equivalent to x[0]
		/// The Y value of the first point is equivalent to y[0]
		/// </summary>
		private List<PointF> _points;

		public double[] A { get { return _a; } }
		public double[] B { get { return _b; } }
		public double[] C { get { return _c; } }
		public double[] D { get { return _d; } }

		public SplineInterval[] SensorSplineData { get; private set; }

		public double[] X
		{
			get
			{
				double[] x = new double[_points.Count];
				for (int i = 0; i < _points.Count; i++)
				{
					x[i] = _points[i].X;
				}
				return x;
			}
		}

		public Spline(double[] x, double[] y) : this(Spline2.GetPointsListFromArrays(x, y)) { }

		public Spline(List<PointF> points)
		{
			_points = points;
			_a = new double[_points.Count];
			_b = new double[_points.Count];
			_c = new double[_points.Count];
			_d = new double[_points.Count];
			_yy = new double[_points.Count];
			var xArray = new double[_points.Count];
			var yArray = new double[_points.Count];
			for (int i = 0; i < _points.Count; i++)
			{
				xArray[i] = _points[i].X;
				yArray[i] = _points[i].Y;
			}
			if (!CUBSM1(_points.Count, xArray, yArray, DefaultPValue, _yy, _a, _b, _c, _d))
				throw new ArgumentException("Spline coefficients could not be calculated from the given points.", "points");
			SensorSplineData = new SplineInterval[_points.Count];

			for (int i = 0; i < _points.Count; i++)
				SensorSplineData[i] = new SplineInterval(A[i], B[i], C[i], D[i], _points[i].X);
		}

		public double Interpolate(double x)
		{
			int n = -1;
			if (SensorSplineData[0].X < SensorSplineData[1].X)
			{
				if (x < SensorSplineData[0].X)
				{
					return double.NegativeInfinity;
				}
				else if (x > SensorSplineData[SensorSplineData.Length - 1].X)
					return double.PositiveInfinity;
				else
				{
					for (n = 0; n < SensorSplineData.Length - 1; n++)
					{
						if (x < SensorSplineData[n + 1].X)
							break;
					}
					return SensorSplineData[n].Interpolate(x);
				}
			}
			else
			{
				if (x < SensorSplineData[SensorSplineData.Length - 1].X)
				{
					return double.NegativeInfinity;
				}
				else if (x > SensorSplineData[0].X)
					return double.PositiveInfinity;
				else
				{
					for (n = 0; n < SensorSplineData.Length - 1; n++)
					{
						if (x > SensorSplineData[n + 1].X)
							break;
					}
					x -= SensorSplineData[n].X;
					var sensorSplineData = this.SensorSplineData[n];
					return ((sensorSplineData.A * x + sensorSplineData.B) * x + sensorSplineData.C) * x + sensorSplineData.D;
				}
			}
		}

		public double[] Interpolate(double[] x)
		{
			double[] y = new double[x.Length];

			for (int i = 0; i < x.Length; i++)
				y[i] = Interpolate(x[i]);

			return y;
		}

		/// <summary>
		/// function takes parameters from spline interpolation function CUBSM and calculates the polynom for the values of x between the defined points
		/// </summary>
		/// <param name="n">Number of measuring points</param>
		/// <param name="X">Array of values of x</param>
		/// <param name="Y">Array of values of y</param>
		/// <param name="p">p parameter of spline function</param>
		/// <param name="Y2">Array of second spline derivation</param>
		/// <param name="D">Array of second spline derivation</param>
		/// <param name="B">Array of slopes of y</param>
		/// <param name="A">Array of values of polynom order 0</param>
		public static bool CUBSM1(int n, double[] X, double[] Y, double p, double[] Y2, double[] D, double[] C, double[] B, double[] A)
		{
			const double eps = 4.45e-16;
			double k, l;
			double t;
			int i, m, l1, n1, n2;
			double px, qx, rx, sx, W1, W2, S;

			if (n < 5)
				return false;
			n1 = n - 1;
			n2 = n - 2;

			for (i = 0; i < n1; i++)
				D[i] = 1.0 / (X[i + 1] - X[i]);
			D[n - 1] = 0.0;
			px = 1.0 / p;
			qx = 1.0 / p;
			k = D[0];
			l = D[1];
			t = (Y[1] - Y[0]) * k;
			for (int j = 0; j < n2; j++)
			{
				m = j + 1;
				l1 = j + 2;
				rx = D[l1]; /// 1/Dx = x-value distance of point n+1 from point n
				sx = 1.0 / p;
				W1 = k + l;
				A[j] = 2.0 / k + 2.0 / l + 6.0 * (k * k * px + W1 * W1 * qx + l * l * sx);
				B[j] = 1.0 / l - 6.0 * l * (qx * W1 + sx * (l + rx));
				C[j] = 6.0 * sx * l * rx;
				W2 = (Y[l1] - Y[m]) * l;
				Y2[j] = 6.0 * (W2 - t);
				k = l;
				l = rx;
				px = qx;
				qx = sx;
				t = W2;
			}

			if (!PENTAS(n2, A, B, C, Y2, 100.0 * eps))
				return false;

			for (i = n2 - 1; i >= 0; i--) /// translates spline coefficients to first line of Y2-vector (copies Y2[0...n-1] to Y2[1...n])
				Y2[i + 1] = Y2[i];

			Y2[0] = 0.0; /// Set first coefficients to zero
			Y2[n - 1] = 0.0;
			k = 0.0;
			for (int j = 0; j < n1; j++)
			{
				m = j + 1;
				B[j] = D[j];
				l = D[j] * (Y2[m] - Y2[j]);
				D[j] = l / 6.0;
				A[j] = Y[j] - (l - k) / p;
				C[j] = Y2[j] / 2.0;
				k = l;
			}

			A[n - 1] = Y[n - 1] + k / p;
			for (int j = 0; j < n1; j++) /// Changes last factor in data of third order polynom
			{
				m = j + 1;
				S = B[j];
				B[j] = (A[m] - A[j]) * S - (Y2[m] + 2.0 * Y2[j]) / (6.0 * S);
			}
			return true;
		}

		/// <summary>
		///	function for solving a linear equation with a pentadiagonal coefficient matrix
		/// </summary>
		/// <param name="n">dimension of the equation system</param>
		/// <param name="A">center diagonal and right-side vector</param>
		/// <param name="B">first diagonal (transformed after calling the subroutine, with the LL - decomposition)</param>
		/// <param name="C">second diagonal (transformed after calling the subroutine, with the LL - decomposition)</param>
		/// <param name="F">Vector to be solved on calling the routine (transformed after calling the subroutine with solution vector L*Y = F), with Y = L(T)*X, X solution vector</param>
		/// <param name="eps">Matrix valuation, depending on the euler constant</param>
		public static bool PENTAS(int n, double[] A, double[] B, double[] C, double[] F, double eps)
		{
			double L, U, TEMP;
			int i;
			var u1 = 0.0;
			var u2 = 0.0;
			var l1 = 0.0;
			var l2 = 0.0;
			var b1 = 0.0;
			var b2 = 0.0;
			var a1 = 0.0;
			var c1 = 0.0;
			var c2 = 0.0;
			var f1 = 0.0;

			for (i = 0; i < n; i++)
			{
				L = A[i] - (b1 * u1) - (u2 * a1);
				if (Math.Abs(L) < eps)
					return false;
				var t1 = B[i];
				l1 = u1;
				u1 = (t1 - b1 * c1) / L;
				B[i] = u1;
				var t2 = C[i];
				a1 = c1;
				c1 = t2 / L;
				C[i] = c1;
				A[i] = (F[i] - f1 * u2 - b2 * b1) / L;
				f1 = b2;
				b2 = A[i];
				b1 = t1 - (l1 * l2);
				u2 = l2;
				l2 = t2;
			}

			U = 0.0;
			TEMP = A[n - 1];
			F[n - 1] = TEMP;
			for (i = n - 2; i >= 0; i--)
			{
				F[i] = A[i] - (B[i] * TEMP) - (C[i] * U);
				U = TEMP;
				TEMP = F[i];
			}

			return true;
		}

		/// <summary>
		/// Fast searching
		/// </summary>
		public static int INTONE(double[] X, int n, double V, ref int i)
		{
			int h;
			int d;

			if (i >= n - 1)
				i = 0;

			if ((V < X[0]) || (V > X[n - 1]))
				return (3);

			if (V < X[i])
			{
				h = i;
				i = 0;
			}
			else
			{
				if (V <= X[i + 1])
					return(0);
				h = n;
			}

			while (h > (i + 1))
			{
				d = ((i + h) / 2);

				if (V < X[d])
					h = d;
				else
					i = d;
			}

			return(0);
		}
	}
}
