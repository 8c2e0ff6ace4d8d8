/*
 * These tests check the maths helpers against values worked out by hand. They cover plane and line
 * regression, straight-line fits with and without weights, ISO 1101 minimum-zone fitting, natural
 * cubic splines and biquad IIR filters in floating point and Q31 fixed point.
 */
using System;
using System.Linq;
using Calsaria.Support.Maths;
using Xunit;

namespace lordaNor.Tests.Support
{
    public class RegressionTests
    {
        [Fact]
        public void PlaneRegressionRecoversTilt()
        {
            // z = 1 + 2·y - 3·x in the library's sign convention (x counts the other way).
            double[] x = { 0, 1, 0, 1, 2 }, y = { 0, 0, 1, 1, 2 };
            double[] z = new double[x.Length];
            // The exact data give a = 1 and b = 2, and c = 3 rather than -3 under that convention;
            // phiY is the angle of the y slope, atan(2).
            for (int i = 0; i < x.Length; i++) z[i] = 1 + 2 * y[i] - 3 * x[i];

            var regression = new CLinearRegression(x, y, z, x.Length);
            Assert.Equal(1, regression.Get_Coeff_a(), 9);
            Assert.Equal(2, regression.Get_Coeff_b(), 9);
            Assert.Equal(3, regression.Get_Coeff_c(), 9);
            Assert.Equal(Math.Atan(2), regression.Get_phiY(), 9);
        }

        [Fact]
        public void StraightLineFitsAgree()
        {
            // Worked out by hand: mean x is 1.5 and mean y is 4.0; the sum of products of
            // deviations is 9.7 and Sxx is 5, so B = 1.94 and A = 4.0 - 1.94·1.5 = 1.09.
            double[] x = { 0, 1, 2, 3 }, y = { 1.1, 2.9, 5.2, 6.8 };
            var fitab = new Fitab(x, y);
            var fitlin = new Fitlin(x, y, new double[] { 1, 1, 1, 1 }, Fitlin.LineToApproximate);
            fitlin.Fit();

            Assert.Equal(1.94, fitab.B, 9);
            Assert.Equal(1.09, fitab.A, 9);
            // Fitlin with the basis LineToApproximate and unit weights must give the same line as
            // Fitab.
            Assert.Equal(fitab.A, fitlin.CalculatePoint(0), 9);
            Assert.Equal(fitab.CalculatePoint(3), fitlin.CalculatePoint(3), 9);
        }

        [Fact]
        public void WeightedFitGivesChiSquareProbability()
        {
            double[] x = { 0, 1, 2, 3 }, y = { 1.1, 2.9, 5.2, 6.8 };
            var fit = new Fitab(x, y, new[] { 0.1, 0.1, 0.1, 0.1 });
            // Two degrees of freedom: Q = exp(-chi²/2).
            Assert.Equal(Math.Exp(-fit.Chi2 / 2), fit.Q, 9);
        }

        [Fact]
        public void Iso1101LineMinimisesTheBand()
        {
            // Regression tilts the line (b = -0.1); the narrowest band is level, from 0 to 1.
            double[] x = { 0, 1, 2, 3 }, y = { 0, 1, 0, 0 };
            // Mean y is 0.25 and the sum of products of deviations is -0.5 over Sxx = 5, so b =
            // -0.1.
            var regression = new CLinearRegression(x, y, 4);
            var iso = new CISO1101(x, y, 4, regression.Get_Coeff_a(), regression.Get_Coeff_b());
            Assert.Equal(-0.1, regression.Get_Coeff_b(), 9);
            // The level band from 0 to 1 has its centre line at 0.5.
            Assert.Equal(0.5, iso.Get_Coeff_a(), 6);
            Assert.Equal(0.0, iso.Get_Coeff_b(), 6);

            // A 3 x 3 grid, flat but for a bump of 1 in the middle: the zone is the unit band.
            double[] gx = { 0, 1, 2, 0, 1, 2, 0, 1, 2 }, gy = { 0, 0, 0, 1, 1, 1, 2, 2, 2 }, gz = { 0, 0, 0, 0, 1, 0, 0, 0, 0 };
            var plane = new CLinearRegression(gx, gy, gz, 9);
            var flat = new CISO1101(gx, gy, gz, 9, plane.Get_Coeff_a(), plane.Get_Coeff_b(), plane.Get_Coeff_c());
            // The bump is symmetric, so the regression plane has no tilt and sits at the mean
            // height, 1/9.
            Assert.Equal(1.0 / 9, plane.Get_Coeff_a(), 9);
            // The minimum zone is the band from 0 to 1, so its middle plane is at 0.5 with no tilt
            // on either axis.
            Assert.Equal(0.5, flat.Get_Coeff_a(), 6);
            Assert.Equal(0.0, flat.GetISO1101PhiX(), 6);
            Assert.Equal(0.0, flat.GetISO1101PhiY(), 6);
        }
    }

    public class SplineTests
    {
        // Natural cubic spline through (0,0), (1,1), (2,0), (3,1), (4,0): the second derivatives at
        // the inner points are -30/7, 36/7, -30/7, which gives 43/56 at x = 0.5.
        private static readonly double[] X = { 0, 1, 2, 3, 4 }, Y = { 0, 1, 0, 1, 0 };

        [Fact]
        public void NaturalSplinesInterpolateBetweenPoints()
        {
            var spline2 = new Spline2(X, Y, Spline2.BoundaryCondition.Natural);
            var spline = new Spline(X, Y);
            Assert.Equal(43.0 / 56, spline2.Interpolate(0.5), 9);
            Assert.Equal(43.0 / 56, spline.Interpolate(0.5), 9);
            Assert.Equal(spline2.Interpolate(2.7), spline.Interpolate(2.7), 9);
            // At a knot the spline returns the given y exactly.
            Assert.Equal(1.0, spline.Interpolate(3.0), 9);

            // the same points at half the scale: fractional x and y are kept
            double[] halfX = X.Select(x => x / 2).ToArray(), halfY = Y.Select(y => y / 2).ToArray();
            // Halving both x and y halves the natural spline, so the value at 0.25 is half of
            // 43/56, 43/112.
            Assert.Equal(43.0 / 112, new Spline2(halfX, halfY, Spline2.BoundaryCondition.Natural).Interpolate(0.25), 6);
            Assert.Equal(43.0 / 112, new Spline(halfX, halfY).Interpolate(0.25), 6);
        }

        [Fact]
        public void SplineRejectsRepeatedX()
        {
            // A repeated x value is rejected; asking for Clamped from this constructor is rejected
            // too.
            Assert.Throws<ArgumentException>(() => new Spline2(new double[] { 0, 1, 1, 2, 3 }, Y, Spline2.BoundaryCondition.Natural));
            Assert.Throws<ArgumentException>(() => new Spline2(X, Y, Spline2.BoundaryCondition.Clamped));
        }
    }

    public class FilterTests
    {
        [Fact]
        public void BiQuadFormsGiveTheSameImpulseResponse()
        {
            // y[n] = x[n] + 0.5·y[n-1]
            var direct2 = new IirBiQuad(1, 0, 0, 1, -0.5, 0);
            // A separate instance is needed because each filter keeps its own delay state between
            // calls.
            var direct1 = new IirBiQuad(1, 0, 0, 1, -0.5, 0);
            // A unit impulse halves at each step: 1, 0.5, 0.25, 0.125.
            Assert.Equal(new[] { 1.0, 0.5, 0.25, 0.125 }, direct2.Filter(1.0, 0, 0, 0));
            Assert.Equal(new[] { 1.0, 0.5, 0.25 }, new[] { direct1.FilterDirectForm1(1), direct1.FilterDirectForm1(0), direct1.FilterDirectForm1(0) });
        }

        [Fact]
        public void Q31BiQuadFollowsTheFloatingPointFilter()
        {
            // The Q31 product of 0.5 and 0.5 is 0.25 to 8 decimals.
            Assert.Equal(0.25, (new Q31(0.5) * new Q31(0.5)).DoubleValue, 8);
            var fixedPoint = new IirBiQuadQ31(0.25, 0.5, 0.25, 1.0, -0.2, 0.1, 0);
            var floating = new IirBiQuad(0.25, 0.5, 0.25, 1.0, -0.2, 0.1);
            // A 0.5 impulse followed by zeros is fed to both filters, and each output must agree
            // to 6 decimals, so the fixed-point rounding stays small over six steps.
            for (int i = 0; i < 6; i++)
            {
                double x = i == 0 ? 0.5 : 0;
                Assert.Equal(floating.Filter(x), fixedPoint.Filter(new Q31(x)).DoubleValue, 6);
            }
        }
    }
}
