/*
 * These geometry checks build triangles and lines from indices into one shared point array. Then
 * they check distances, containment, normals, the plane midway between two objects, line equality
 * and the copying of an interface figure.
 */
using System;
using System.Collections.Generic;
using Calsaria.Support.Maths;
using Xunit;

namespace lordaNor.Tests.Support
{
    public class GeometryTests
    {
        /// <summary>
        /// Points 0 to 2 lie in the plane z = 0; point 3 lies 3 above it; points 4 and 5 lie at
        /// height 1.
        /// </summary>
        private static readonly CVector[] Points =
        {
            new CVector(0, 0, 0), new CVector(2, 0, 0), new CVector(0, 2, 0), new CVector(0.5, 0.5, 3),
            new CVector(0, 0, 1), new CVector(1, 1, 1),
        };

        [Fact]
        public void TriangleMeasuresPointsAgainstItsPlane()
        {
            var triangle = new CTriangle(0, 1, 2, Points);
            // Point 3 is 3 above the triangle's plane; the middle plane between them then lies at
            // half that distance, 1.5.
            Assert.Equal(3, triangle.DistancePointFromPlain(Points[3]), 12);
            // The asserts show that PointInPlain ignores height: (0.5, 0.5, 7) lies over the
            // triangle and is accepted, while (3, 3, 0) lies in the plane but outside the triangle
            // and is rejected.
            Assert.True(triangle.PointInPlain(new CVector(0.5, 0.5, 7), 1e-9));
            Assert.False(triangle.PointInPlain(new CVector(3, 3, 0), 1e-9));
            Assert.Equal(1, Math.Abs(triangle.GetNormalVector().Z), 12);

            var middleNormal = new CVector();
            Assert.Equal(1.5, triangle.GetMiddlePlain(Points[3], ref middleNormal), 12);
        }

        [Fact]
        public void TriangleWithRepeatedPointIsRejected()
        {
            var points = new[] { new CVector(1, 1, 1), new CVector(1, 1, 1), new CVector(0, 2, 0) };
            // Two equal corner points give no plane, and the constructor throws a plain Exception.
            Assert.Throws<Exception>(() => new CTriangle(0, 1, 2, points));
        }

        [Fact]
        public void LinesGiveShortestVectorAndMiddlePlane()
        {
            // The x axis and a line parallel to y at height 1 cross each other 1 apart.
            var xAxis = new CLine(0, 1, CISO1101._undf, CISO1101._undf, Points);
            // Built from points 4 and 5, (0,0,1) to (1,1,1), so the line runs at height 1 and
            // never meets the x axis; their shortest connecting vector has length 1.
            var upper = new CLine(4, 5, CISO1101._undf, CISO1101._undf, Points);
            Assert.Equal(1, xAxis.VectorTo(upper).Abs(), 12);

            var normal = new CVector();
            // The middle plane lies halfway between the two lines, at 0.5, with its normal along
            // z.
            Assert.Equal(0.5, xAxis.GetMiddlePlain(upper, ref normal), 12);
            Assert.Equal(1, normal.Z, 12);
            // The same two points given in reverse order compare equal to the x axis line.
            Assert.True(new CLine(1, 0, 0, 0, Points) == xAxis);
        }

        [Fact]
        public void FigureCopyIsIndependentAndAreasCollectTheirPoints()
        {
            var figure = new CInterfaceFigure(2, 2, 1, 1, 1, 1);
            for (int i = 0; i < 2; i++)
            {
                // Two longitudinal lines at x = 0 and x = 1 and two transversal lines at y = 0 and
                // y = 1 enclose exactly one unit cell.
                figure.AddLongitudinalLine(new CInterfaceLine(new List<CInterfacePoint> { new CInterfacePoint(i, 0, 0), new CInterfacePoint(i, 1, 0) }));
                figure.AddTransversalLine(new CInterfaceLine(new List<CInterfacePoint> { new CInterfacePoint(0, i, 0), new CInterfacePoint(1, i, 0) }));
            }

            // The copy is deep: changing a point height in the copy leaves the original at 0.
            var copy = figure.CopyObject();
            copy.LongitudinalLines[0].Points[0].Height = 5;
            Assert.Equal(0, figure.LongitudinalLines[0].Points[0].Height);

            Assert.Equal(1, figure.BuildAreas());
            CArea area = figure.Areas[0];
            Assert.Equal(1, area.XMax - area.XMin, 9);
            Assert.Equal(1, area.YMax - area.YMin, 9);
        }
    }
}
