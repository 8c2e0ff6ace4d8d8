namespace Calsaria.Support.Maths
{
	[System.Diagnostics.DebuggerDisplay("A = {A}, B = {B}, C = {C}, D = {D}, X = {X}")]
	/// <summary>
	/// Class describes one piece of the calculated spline datafor a specific x region
	/// </summary>
	public class SplineInterval
	{
		private double _a, _b, _c, _d, _x;
		public double A { get { return _a; } }
		public double B { get { return _b; } }
		public double C { get { return _c; } }
		public double D { get { return _d; } }
		public double X { get { return _x; } }

		public SplineInterval(double a, double b, double c, double d, double x)
		{
			_a = a;
			_b = b;
			_c = c;
			_d = d;
			_x = x;
		}

		public double Interpolate(double x)
		{
			x -= _x;
			return ((_a * x + _b) * x + _c) * x + _d;
		}
	}
}
