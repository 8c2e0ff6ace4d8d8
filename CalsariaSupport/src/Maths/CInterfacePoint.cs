/*
 * Represents a 2D point with a height, plus state that the code around it fills in: area number,
 * branch level, step counts, distances, tread count and cell number. Unset values use sentinels:
 * NaN for coordinates, -1 for area and cell, int.MaxValue for level and steps, and double.MaxValue
 * for the line distance. The coordinate constructors round X and Y to three decimals and keep
 * Height as given; the property setters store values unrounded. IsSamePosition compares X and Y
 * within 0.001, which fits that rounding. Distance measures in the plane and ignores Height.
 */
using System;

namespace Calsaria.Support.Maths
{
    [Serializable]
    public class CInterfacePoint
    {
        #region " Private fields"
        /// <summary>
        /// The parameterless constructor leaves X, Y and Height at NaN, so Distance returns NaN and
        /// IsSamePosition returns false for such a point.
        /// </summary>
        private double dblX = double.NaN;
        private double dblY = double.NaN;
        private double dblHeight = double.NaN;
        private int intAreaNr = -1;
        private bool blnIsFirstPoint = false;
        /// <summary>
        /// int.MaxValue means not yet reached, so any real level or step count wins a minimum
        /// comparison against it.
        /// </summary>
        private int intBranchLevel = int.MaxValue;
        private int intStepsFromCenterPoint = int.MaxValue;
        private int intStepsFromCenterLine = int.MaxValue;
        /// <summary>
        /// A sum starts at 0, while the distance below starts at double.MaxValue so the first real
        /// distance is smaller.
        /// </summary>
        private double dblSumDistanceConectionPointToCenterArea = 0;
        private double dblDistanceConectionLineToCenterArea = double.MaxValue;
        /// <summary>
        /// Starts at -1, but CInterfaceLine.ClearNrTreadsBranch resets it to 0.
        /// </summary>
        private int intNrTreadsBranch = -1;
        private int intCellNumber = -1;
        #endregion

        #region "Construkter"
        public CInterfacePoint()
        { }

        public CInterfacePoint(double dblX, double dblY, double dblHeight)
        {
            // Example: 1.23456 is stored as 1.235; Math.Round with no mode rounds exact midpoints
            // to even.
            this.dblX = Math.Round(dblX, 3);
            this.dblY = Math.Round(dblY, 3);
            this.dblHeight = dblHeight;
            this.blnIsFirstPoint = false;
            this.intAreaNr = -1;
        }

        public CInterfacePoint(double dblX, double dblY, double dblHeight, bool blnIsFirstPoint)
        {
            this.dblX = Math.Round(dblX, 3);
            this.dblY = Math.Round(dblY, 3);
            this.dblHeight = dblHeight;
            this.blnIsFirstPoint = blnIsFirstPoint;
            this.intAreaNr = -1;
        }
        #endregion

        #region "Öffentliche Eigenschaften"
        public double X
        {
            get { return dblX; }
            // Unlike the constructors, this setter stores the value without rounding.
            set { dblX = value; }
        }

        public double Y
        {
            get { return dblY; }
            set { dblY = value; }
        }

        public double Height
        {
            get { return dblHeight; }
            set { dblHeight = value; }
        }

        public bool IsFirstPoint
        {
            get { return blnIsFirstPoint; }
            set { blnIsFirstPoint = value; }
        }

        public int AreaNr
        {
            get { return intAreaNr; }
            set { intAreaNr = value; }
        }

        public bool IsInAnyArea
        {
            // Any non-negative area number counts, including 0; only the starting value -1, or
            // another negative number, means no area.
            get { return intAreaNr >= 0; }
        }

        public int BranchLevel
        {
            get { return intBranchLevel; }
            set { intBranchLevel = value; }
        }

        public int StepsFromCenterPoint
        {
            get { return intStepsFromCenterPoint; }
            set { intStepsFromCenterPoint = value; }
        }

        public int StepsFromCenterLine
        {
            get { return intStepsFromCenterLine; }
            set { intStepsFromCenterLine = value; }
        }

        public double SumDistanceConectionPointToCenterArea
        {
            get { return dblSumDistanceConectionPointToCenterArea; }
            set { dblSumDistanceConectionPointToCenterArea = value; }
        }

        public double DistanceConectionLineToCenterArea
        {
            get { return dblDistanceConectionLineToCenterArea; }
            set { dblDistanceConectionLineToCenterArea = value; }
        }

        public int NrTreadsBranch { 
            get { return intNrTreadsBranch; }
            set { intNrTreadsBranch = value; }
        }

        public int CellNumber
        {
            get { return intCellNumber; }
            set { intCellNumber = value; }
        }
        #endregion

        #region "Funktionen"
        public bool IsSamePosition(CInterfacePoint p2)
        {
            double dblDiff = 0.001;
            // Both axis differences must be strictly under 0.001, so the check covers a square,
            // not a circle. Example: X 1.000 and 1.0005 match, but 1.000 and 1.001 do not. Height
            // is ignored, and a null p2 throws.
            return (Math.Abs(this.X - p2.X) < dblDiff) && (Math.Abs(this.Y - p2.Y) < dblDiff);
        }

        /// <summary>
        /// mathematical euclidean distance
        /// </summary>
        public double Distance(CInterfacePoint p2)
        {
            // Only X and Y count, so (0,0) and (3,4) are 5 apart whatever their heights.
            return Math.Sqrt(((this.X - p2.X) * (this.X - p2.X)) + ((this.Y - p2.Y) * (this.Y - p2.Y)));
        }
        #endregion
    }
}
