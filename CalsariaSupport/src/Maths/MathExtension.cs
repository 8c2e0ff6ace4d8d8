/*
 * Extension methods that return the later or earlier of two DateTime values, or the longer or
 * shorter of two TimeSpan values, by comparing their Ticks.
 */
using System;

namespace Calsaria.Support.Maths
{
	/// <summary>
	/// class MathExtension implements max and min functions with special types
	/// </summary>
	public static class MathExtension
	{
		public static DateTime Max(this DateTime a, DateTime b)
		{
			// When the ticks are equal, b is returned.
			if (a.Ticks > b.Ticks)
				return a;
			else
				return b;
		}

		public static DateTime Min(this DateTime a, DateTime b)
		{
			if (a.Ticks < b.Ticks)
				return a;
			else
				return b;
		}

		public static TimeSpan Max(this TimeSpan a, TimeSpan b)
		{
			if (a.Ticks > b.Ticks)
				return a;
			else
				return b;
		}

		public static TimeSpan Min(this TimeSpan a, TimeSpan b)
		{
			if (a.Ticks < b.Ticks)
				return a;
			else
				return b;
		}
	}
}
