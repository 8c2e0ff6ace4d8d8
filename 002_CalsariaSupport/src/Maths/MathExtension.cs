using System;

namespace Calsaria.Support.Maths
{
	/// <summary>
	/// class MathExtension implements max and min functions with special types
	/// </summary>
	public static class MathExtension
	{
		public static DateTime Max(DateTime a, DateTime b)
		{
			if (a.Ticks > b.Ticks)
				return a;
			else
				return b;
		}

		public static DateTime Min(DateTime a, DateTime b)
		{
			if (a.Ticks < b.Ticks)
				return a;
			else
				return b;
		}

		public static TimeSpan Max(TimeSpan a, TimeSpan b)
		{
			if (a.Ticks > b.Ticks)
				return a;
			else
				return b;
		}

		public static TimeSpan Min(TimeSpan a, TimeSpan b)
		{
			if (a.Ticks < b.Ticks)
				return a;
			else
				return b;
		}
	}
}
