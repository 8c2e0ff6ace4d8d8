/*
 * Holds the extent of one numbered area: a bounding box in X and Y that grows one point at a time,
 * a point count, and a center point with line and point indices. The four bounds start inverted,
 * with each minimum at double.MaxValue and each maximum at double.MinValue. The first
 * CheckSetBorders call therefore sets all four bounds to that point. CheckSetBorders and
 * IncrementPoints work independently, so the box and the count only agree if both are called for
 * each point.
 */
using System;

namespace Calsaria.Support.Maths
{
    [Serializable]
    public class CArea
    {
        private int intAreaNr = -1;
        /// <summary>
        /// Until the first point arrives, XMin is greater than XMax, and likewise for Y, which
        /// marks a box that has no points yet.
        /// </summary>
        private double dblXMin = double.MaxValue;
        private double dblXMax = double.MinValue;
        private double dblYMin = double.MaxValue;
        private double dblYMax = double.MinValue;
        /// <summary>
        /// Only IncrementPoints raises this value; nothing in this class lowers it or ties it to
        /// the bounds.
        /// </summary>
        private int intNrPoints = 0;
        public CInterfacePoint CenterPoint = null;
        /// <summary>
        /// The value -1 means no center index has been set.
        /// </summary>
        private int intCenterLongitudinalLine = -1;
        private int intCenterLongitudinalPoint = -1;
        private int intCenterTransversalLine = -1;
        private int intCenterTransversalPoint = -1;

        public CArea() { }

        public CArea(int intAreaNr)
        {
            this.intAreaNr = intAreaNr;
        }

        public int AreaNr
        {
            get { return intAreaNr; }
            set { intAreaNr = value; }
        }

        public int NrPoints
        {
            get { return intNrPoints; }
        }

        public double XMin
        {
            get { return dblXMin; }
            set { dblXMin = value; }
        }

        public double XMax
        {
            get { return dblXMax; }
            set { dblXMax = value; }
        }

        public double YMin
        {
            get { return dblYMin; }
            set { dblYMin = value; }
        }

        public double YMax
        {
            get { return dblYMax; }
            set { dblYMax = value; }
        }

        public int CenterLongitudinalLine
        {
            get { return intCenterLongitudinalLine; }
            set { intCenterLongitudinalLine = value; }
        }

        public int CenterLongitudinalPoint
        {
            get { return intCenterLongitudinalPoint; }
            set { intCenterLongitudinalPoint = value; }
        }

        public int CenterTransversalLine
        {
            get { return intCenterTransversalLine; }
            set { intCenterTransversalLine = value; }
        }

        public int CenterTransversalPoint
        {
            get { return intCenterTransversalPoint; }
            set { intCenterTransversalPoint = value; }
        }

        public void CheckSetBorders(CInterfacePoint iPoint)
        {
            // Only X and Y are read, so the point's Height has no effect on the bounds; a null
            // point throws NullReferenceException.
            CheckSetBorders(iPoint.X, iPoint.Y);
        }

        public void CheckSetBorders(double dblNewX, double dblNewY)
        {
            // Each bound can only move outward: with X bounds 1 to 5, a new X of 7 makes XMax 7
            // and leaves XMin at 1. A NaN coordinate fails both comparisons and leaves the bounds
            // unchanged.
            dblXMin = dblNewX < dblXMin ? dblNewX : dblXMin;
            dblXMax = dblNewX > dblXMax ? dblNewX : dblXMax;
            dblYMin = dblNewY < dblYMin ? dblNewY : dblYMin;
            dblYMax = dblNewY > dblYMax ? dblNewY : dblYMax;
        }

        public void IncrementPoints()
        {
            intNrPoints++;
        }

    }
}
