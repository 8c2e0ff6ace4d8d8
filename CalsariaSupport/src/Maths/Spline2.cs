using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Calsaria.Support.Maths
{
	/// <summary>
	/// Spline2 does the sames as the Spline class, however, without the culmination point in the middle of the curve. <seealso cref="Spline" />
	/// </summary>
	public class Spline2 : ISpline
	{
		private readonly IList<PointF> _points;
		public double[] Derivations { get; private set; }

		/// <summary>
		/// Result of the Check function of the x input values:
		/// For sensors the resulting array has to be stricly increasing.
		/// </summary>
		public enum XValuesTestResult : int
		{
			/// <summary>
			/// The values array is strictly increasing.
			/// </summary>
			ValuesStrictlyIncreasing,

			/// <summary>
			/// The values array is purely decreasing. (x = [7, 4, 1.3 ...])
			/// </summary>
			ValuesStrictlyFalling,

			/// <summary>
			/// The values array contains twice the same values. Therefore the the array is not allowed.
			/// </summary>
			ValuesNotUnique,

			/// <summary>
			/// One pair of values is increasing and the other one is falling. The function you want to describe is not 
			/// mathematical. Spline cannot handle this.
			/// </summary>
			ValuesAreVolatile
		}
		private XValuesTestResult _valuesTestResult;

		private double[] _h;
		private double[] _t;
		private double[] _d;

		/// <summary>
		/// User defined value for the derivation of the first point
		/// </summary>
		private double _clampedFirst;
		/// <summary>
		/// User defined value for the derivation of the last point
		/// </summary>
		private double _clampedLast;

		private double[,] _matrixA;
		private double[] _vectorZ;
		private double[] _vectorB;

		/// <summary>
		/// Raw Spline data is calculated, however, this data is in the form of their own calculation. It will provide the
		/// input for the next conversion to Sensor Spline data.
		/// </summary>
		public RawSplineDataStruct[] RawSplineData { get; private set; }
		private readonly double _xMax;
		public double XMax { get { return _xMax; } }

		/// <summary>
		/// Sensor Spline Data is the result after the conversion form Raw Spline Data. Since sensors are usually defined over a linear
		/// x-axis, the following concept works: Defines the x-Value over the local y-value. In this case, the local y-value would be 0.
		/// </summary>
		public SplineInterval[] SensorSplineData { get; private set; }

		public enum BoundaryCondition
		{
			Natural,
			NotAKnot,
			Clamped,
			ZerotronicTypeC,
		}


		/// <summary>
		/// Initialisation of the Spline class using natual bounday condition
		/// </summary>
		/// <param name="x">A Vector scaling the x axis. Important: It has to be falling or increasing</param>
		/// <param name="y">A Vector scaling the y axis.</param>
		public Spline2(double[] x, double[] y, BoundaryCondition boundaryCondition) : this(GetPointsListFromArrays(x, y), boundaryCondition) { }
		/// <summary>
		/// Initialisation of the Spline calculator
		/// </summary>
		/// <param name="points">Values to derive the spline. Beside the boundary point pairs all values must be unique. The values must be increasing</param>
		public Spline2(IList<PointF> points, BoundaryCondition boundaryCondition) : this(points, boundaryCondition, double.NaN, double.NaN)
		{
			if (boundaryCondition == BoundaryCondition.Clamped)
				throw new ArgumentException("Parameters first derivation and last derivation must be provided when using clamped as boundary condition.");
		}

		/// <summary>
		/// Use this constructor to define the first derivation when using the clamped boundary condition
		/// </summary>
		/// <param name="x">A vector scaling the x axis. Important: The vector must be falling or increasing</param>
		/// <param name="y">A vector scaling the y avis</param>
		public Spline2(double[] x, double[] y, BoundaryCondition boundaryCondition, double firstDerivation, double lastDerivation) :
			this(GetPointsListFromArrays(x, y), boundaryCondition, firstDerivation, lastDerivation){ }

		/// <summary>
		/// Use this constructor to define the first derivation when using the clamped boundary condition
		/// </summary>
		/// <param name="points">Value to derive the spline.</param>
		public Spline2(IList<PointF> points, BoundaryCondition boundaryCondition, double firstDerivation, double lastDerivation)
		{
			if (points == null)
				throw new ArgumentNullException("Points list may not be null");

			if (points.Count < 2)
				throw new ArgumentOutOfRangeException(String.Format("Points list to short ({0} entries).", points.Count));

			var resultXValuesCheck = CheckXValuesArray(points);
			switch (resultXValuesCheck)
			{
				case XValuesTestResult.ValuesStrictlyIncreasing:
				case XValuesTestResult.ValuesStrictlyFalling:
					_points = points;
					break;
				case XValuesTestResult.ValuesNotUnique:
				case XValuesTestResult.ValuesAreVolatile:
					throw new ArgumentException("X values must not contain duplicate entries!");
			}

			_xMax = _points[_points.Count - 1].X;

			_h = new double[_points.Count - 1];
			_t = new double[_points.Count - 1];

			for (int i = 0; i < _points.Count - 1; i++)
				_h[i] = _points[i + 1].X - _points[i].X;

			_clampedFirst = firstDerivation;
			_clampedLast = lastDerivation;

			CalculateSpline(boundaryCondition);
		}

		public static List<PointF> GetPointsListFromArrays(double[] x, double[] y)
		{
			if (x.Length != y.Length)
				throw new ArgumentException("Size of x and y arrays must be equal.");

			List<PointF> points = new List<PointF>();
			for (int i = 0; i < x.Length; i++)
				points.Add(new PointF((float)x[i], (float)y[i]));
			return points;
		}
		public XValuesTestResult CheckXValuesArray(IList<PointF> points)
		{
			bool increasing = false, falling = false;
			for (int i = 0; i < points.Count - 1; i++)
			{
				if (points[i].X < points[i + 1].X)
					increasing = true;
				if (points[i].X > points[i + 1].X)
					falling = true;
				if (points[i].X == points[i + 1].X)
				{
					_valuesTestResult = XValuesTestResult.ValuesNotUnique;
					return _valuesTestResult;
				}
			}
			if (increasing & falling)
			{
				_valuesTestResult = XValuesTestResult.ValuesAreVolatile;
				return _valuesTestResult;
			}
			else
			{
				_valuesTestResult = increasing ? XValuesTestResult.ValuesStrictlyIncreasing : XValuesTestResult.ValuesStrictlyFalling;
				return _valuesTestResult;
			}
		}
		private void CalculateSpline(BoundaryCondition boundryCondition)
		{
			switch (boundryCondition)
			{
				case BoundaryCondition.Natural:
					CalculateSplineNatural();
					break;

				case BoundaryCondition.NotAKnot:
					CalculateSplineNotAKnot();
					break;

				case BoundaryCondition.Clamped:
					CalculateSplineClamped(_clampedFirst, _clampedLast);
					break;

				case BoundaryCondition.ZerotronicTypeC:
					CalculateSplineNotAKnot();
					CalculateSplineClamped(_vectorZ[0] * 1.0135, _vectorZ[_vectorZ.Length - 1] * 1.0135);
					break;
			}
		}

		/// <summary>
		/// Calculates the spline data for natural boundary condition
		/// </summary>
		/// <returns></returns>
		private SplineInterval[] CalculateSplineNatural()
		{
			CreateLinearEquation();

			_matrixA[0, 0] = 2 / _h[0];
			_matrixA[0, 1] = 1 / _h[0];
			_matrixA[_points.Count - 1, _points.Count - 2] = 1 / _h[_h.Length - 1];
			_matrixA[_points.Count - 1, _points.Count - 1] = 2 / _h[_h.Length - 1];
			_vectorB[0] = 3 * _d[0];
			_vectorB[_points.Count - 1] = 3 * _d[_d.Length - 1];

			SolveLinearEquation();
			SolveVectorZ();

			CalculateSplineData();

			ConvertToSensorData();

			return SensorSplineData;
		}

		/// <summary>
		/// Calculates the spline data for not a node boundary condition
		/// </summary>
		/// <returns></returns>
		private SplineInterval[] CalculateSplineNotAKnot()
		{
			if (_points.Count < 3)
				return CalculateSplineNatural();

			CreateLinearEquation();

			_matrixA[0, 0] = 1 / _h[0];
			_matrixA[0, 1] = (1 / _h[0]) + (1 / _h[1]);
			_matrixA[_points.Count - 1, _points.Count - 2] = (1 / _h[_h.Length - 2]) + (1 / _h[_h.Length - 1]);
			_matrixA[_points.Count - 1, _points.Count - 1] = 1 / _h[_h.Length - 1];
			_vectorB[0] = 2 * _d[0] + (_h[0] / (_h[0] + _h[1])) * (_d[0] + _d[1]);
			_vectorB[_points.Count - 1] = 2 * _d[_points.Count - 2] + (_h[_points.Count - 2] / (_h[_points.Count - 2] + _h[_points.Count - 3])) * (_d[_points.Count - 2] + _d[_points.Count - 3]);

			SolveLinearEquation();
			SolveVectorZ();

			CalculateSplineData();

			ConvertToSensorData();

			return SensorSplineData;
		}

		/// <summary>
		/// Calculates the spline data for clamped boundary conditions
		/// </summary>
		/// <param name="firstDerivation">Value for the first point</param>
		/// <param name="lastDerivation">Value for the last point</param>
		/// <returns></returns>
		private SplineInterval[] CalculateSplineClamped(double firstDerivation, double lastDerivation)
		{
			CreateLinearEquation();

			_matrixA[0, 0] = 1;
			_matrixA[_points.Count - 1, _points.Count - 1] = 1;
			_vectorB[0] = firstDerivation;
			_vectorB[_points.Count - 1] = lastDerivation;

			SolveLinearEquation();
			SolveVectorZ();

			CalculateSplineData();

			ConvertToSensorData();

			return SensorSplineData;
		}

		/// <summary>
		/// Converts calculated raw data for use in sensors
		/// </summary>
		private void ConvertToSensorData()
		{

			SensorSplineData = new SplineInterval[_points.Count];

			for (int i = 0; i < _points.Count - 1; i++)
			{
				var a = RawSplineData[i].A3;
				var b = RawSplineData[i].A2 - RawSplineData[i].A3;
				var c = RawSplineData[i].A1 - RawSplineData[i].A2;
				var d = RawSplineData[i].A0;

				// Apply spline2 factor

				a /= Math.Pow(_h[i], 3);
				b /= Math.Pow(_h[i], 2);
				c /= _h[i];

				var x = _points[i].X;
				SensorSplineData[i] = new SplineInterval(a, b, c, d, x);
			}

			// Last point
			SensorSplineData[SensorSplineData.Length - 1] = new SplineInterval(0, 0, 0, _points[_points.Count - 1].Y, XMax);
		}

		/// <summary>
		/// Does not work correctly if spline type c is used
		/// </summary>
		private void CreateLinearEquation()
		{
			var D2 = new double[_points.Count - 2];
			var D1 = new double[_points.Count - 1];

			_d = new double[_points.Count - 1];
			_matrixA = new double[_points.Count, _points.Count];
			_vectorB = new double[_points.Count];
			_vectorZ = new double[_points.Count];

			for (int i = 0; i < D2.Length; i++)
				D2[i] = 2 / _h[i] + 2 / _h[i + 1];
			for (int i = 0; i < D1.Length; i++)
				D1[i] = 1 / _h[i];
			for (int i = 0; i < _d.Length; i++)
				_d[i] = (_points[i + 1].Y - _points[i].Y) / (_h[i] * _h[i]);

			// 5 negative dimensional matrix A 
			for (int i = 0; i < _points.Count - 2; i++)
			{
				_matrixA[i + 1, i] = D1[i];
				_matrixA[i + 1, i + 1] = D2[i];
				_matrixA[i + 1, i + 2] = D1[i + 1];
			}

			// Negative dimensional vector B
			for (int i = 0; i < _vectorB.Length - 2; i++)
				_vectorB[i + 1] = 3 * (_d[i + 1] + _d[i]);
		}

		/// <summary>
		/// Does not work correctly if spline type c is used
		/// </summary>
		private void SolveLinearEquation()
		{
			/// Solve the equation system by applying end-to-end and back-to-front Gaussian elimination.
			/// This method will lead to a diagonal matrix

			for (int i = 0; i < _points.Count - 1; i++)
			{
				var mulitplier = _matrixA[i + 1, i] / _matrixA[i, i];

				for (int j = 0; j < _points.Count; j++)
					_matrixA[i + 1, j] -= _matrixA[i, j] * mulitplier;

				_vectorB[i + 1] -= _vectorB[i] * mulitplier;
			}

			for (int i = _points.Count - 1; i > 0; i--)
			{
				var multiplier = _matrixA[i - 1, i] / _matrixA[i, i];

				for (int j = 0; j < _points.Count; j++)
					_matrixA[i - 1, j] -= _matrixA[i, j] * multiplier;

				_vectorB[i - 1] -= _vectorB[i] * multiplier;
			}

			// Set all none diagonal matrix enties to 0
			for (int i = 0; i < _points.Count; i++)
				for (int j = i + 1; j < _points.Count; j++)
				{
					_matrixA[i, j] = 0.0;
					_matrixA[j, i] = 0.0;
				}
		}

		private void SolveVectorZ()
		{
			Derivations = new double[_vectorZ.Length];
			// Solve for zₚ
			for (int i = _points.Count - 1; i >= 0; i--)
			{
				double sum = 0;
				for (int k = 0; k < _points.Count; k++)
					sum += _matrixA[i, k] * _vectorZ[k];

				_vectorZ[i] = (_vectorB[i] - sum) / _matrixA[i, i];
				Derivations[i] = _vectorZ[i];
			}
		}

		/// <summary>
		/// Requires SolveLinearEquation() & SolveVectorZ()
		/// </summary>
		private void CalculateSplineData()
		{
			RawSplineData = new RawSplineDataStruct[_points.Count];
			// Calculate spline polynomials 

			for (int i = 0; i < _points.Count - 1; i++)
			{
				RawSplineData[i].A0 = _points[i].Y;
				RawSplineData[i].A1 = _points[i + 1].Y - _points[i].Y;
				RawSplineData[i].A2 = RawSplineData[i].A1 - (_h[i] * _vectorZ[i]);
				RawSplineData[i].A3 = _h[i] * _vectorZ[i + 1] - RawSplineData[i].A1 - RawSplineData[i].A2;
				RawSplineData[i].X = _points[i].X;
			}

			/// Calculate last piece of raw spline
			RawSplineData[_points.Count - 1].A0 = _points[_points.Count - 1].Y;
			RawSplineData[_points.Count - 1].A1 = 0;
			RawSplineData[_points.Count - 1].A2 = 0;
			RawSplineData[_points.Count - 1].A3 = 0;
			RawSplineData[_points.Count - 1].X = _points[_points.Count - 1].X;
		}

		private void PrintMatrixA()
		{
		}

		private void PrintVectorZ()
		{
		}

		public void PrintRawSplineData()
		{
		}

		public void PrintSensorSplineData()
		{
		}

		public double Interpolate(double x)
		{
			int n = 0;

			if (this.SensorSplineData[0].X < this.SensorSplineData[1].X)
			{
				if (x < this.SensorSplineData[0].X)
				{
					return double.NegativeInfinity;
				}
				else if (x > this.SensorSplineData[this.SensorSplineData.Length - 1].X)
					return double.PositiveInfinity;
				else
				{
					for (n = 0; n < this.SensorSplineData.Length - 1; n++)
					{
						if (x < this.SensorSplineData[n + 1].X)
							break;
					}
				}
			}
			else
			{
				if (x < this.SensorSplineData[this.SensorSplineData.Length - 1].X)
				{
					return double.NegativeInfinity;
				}
				else if (x > this.SensorSplineData[0].X)
					return double.PositiveInfinity;
				else
				{
					for (n = 0; n < this.SensorSplineData.Length - 1; n++)
					{
						if (x > this.SensorSplineData[n + 1].X)
							break;
					}
				}
			}

			return this.SensorSplineData[n].Interpolate(x);
		}

		public double[] Interpolate(double[] x)
		{
			var y = new double[x.Length];

			for (int i = 0; i < x.Length; i++)
				y[i] = Interpolate(x[i]);

			return y;
		}

		/// <summary>
		/// Sorts a list of points by a x in an aescending ordner.
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		public static List<PointF> SortByX(List<PointF> points)
		{
			return points.OrderBy(p => p.X).ToList();
		}

		[System.Diagnostics.DebuggerDisplay("A3 = {A3}, A2 = {A2}, A1 = {A1}, A0 = {A0}, X = {X}")]
		public struct RawSplineDataStruct
		{
			public double A0 { get; internal set; }
			public double A1 { get; internal set; }
			public double A2 { get; internal set; }
			public double A3 { get; internal set; }
			public double X { get; internal set; }
		}
	}
}
