/*
 * Exposes spline interval data and interpolation of one value or an array.
 */
#region Imports


#endregion

namespace Calsaria.Support.Maths 
{
    internal interface ISpline
    {
        SplineInterval[] SensorSplineData { get; }

        double Interpolate(double x);

        double[] Interpolate(double[] x);
    }
}
