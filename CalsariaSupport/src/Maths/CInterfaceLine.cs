/*
 * Holds an ordered list of CInterfacePoint objects together with a line number, first-line and
 * last-line flags, and an optional index of a connection point in that list. The extent getters
 * run LINQ Min or Max over the whole list on every call, so they throw InvalidOperationException
 * when the list is empty. The per-area height queries first filter the points by AreaNr and return
 * a sentinel value when no point matches. Two reset methods write the same value into one field of
 * every point, ready for a new pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calsaria.Support.Maths
{
    [Serializable]
    public class CInterfaceLine
    {
        private int intLineNumber;
        /// <summary>
        /// The value -1 means no connection point has been chosen.
        /// </summary>
        private int intConnectionPointNr = -1;
        private bool blnIsFirstLine;
        private bool blnIsLastLine;
        private List<CInterfacePoint> objPoints = new List<CInterfacePoint>();

        public CInterfaceLine() { }

        public CInterfaceLine(List<CInterfacePoint> objPoints)
        {
            // Stores the caller's list reference itself, so later AddPoint calls and changes made
            // by the list's owner affect the same list.
            this.objPoints = objPoints;
        }

        public int LineNumber
        {
            get { return intLineNumber; }
            set { intLineNumber = value; }
        }

        public int ConnectionPointNr
        {
            get { return intConnectionPointNr; }
            set { intConnectionPointNr = value; }
        }

        public CInterfacePoint ConnectionPoint
        {
            get
            {
                // An index out of range returns null instead of throwing. Example: with 3 points,
                // an index of 3, or the default -1, gives null.
                if (intConnectionPointNr < 0 || intConnectionPointNr >= objPoints.Count)
                {
                    return null;
                }
                return objPoints[intConnectionPointNr];
            }
        }

        public bool IsFirstLine
        {
            get { return blnIsFirstLine; }
            set { blnIsFirstLine = value; }
        }

        public bool IsLastLine
        {
            get { return blnIsLastLine; }
            set { blnIsLastLine = value; }
        }

        public List<CInterfacePoint> Points
        {
            get { return objPoints; }
            set { objPoints = value; }
        }

        public void AddPoint(CInterfacePoint objPoint)
        {
            objPoints.Add(objPoint);
        }

        public void AddPointRange(List<CInterfacePoint> objPoints)
        {
            // Appends the given points in their order after the existing ones.
            this.objPoints.AddRange(objPoints);
        }

        public double GetMaxHeight
        {
            get
            {
                double dblMax;
                // Enumerable.Max on an empty sequence of doubles throws InvalidOperationException;
                // the other extent getters below behave the same way.
                dblMax = objPoints.Max(p => p.Height);
                return dblMax;
            }
        }

        public double GetMinHeight
        {
            get
            {
                double dblMin;
                dblMin = objPoints.Min(p => p.Height);
                return dblMin;
            }
        }

        public double GetMaxX
        {
            get
            {
                double dblMax;
                dblMax = objPoints.Max(p => p.X);
                return dblMax;
            }
        }

        public double GetMaxY
        {
            get
            {
                double dblMax;
                dblMax = objPoints.Max(p => p.Y);
                return dblMax;
            }
        }

        public double GetMinX
        {
            get
            {
                double dblMin;
                dblMin = objPoints.Min(p => p.X);
                return dblMin;
            }
        }

        public double GetMinY
        {
            get
            {
                double dblMin;
                dblMin = objPoints.Min(p => p.Y);
                return dblMin;
            }
        }

        public double GetMinHeightInArea(int intAreaNr)
        {
            double dblResult;

            // Counting first avoids Min on an empty filtered sequence, which would throw. A
            // missing area yields double.MaxValue, which loses every minimum comparison. Example:
            // points in areas 1 and 2, queried for area 3, return double.MaxValue.
            if (objPoints.Count(p => p.AreaNr == intAreaNr) > 0)
            {
                dblResult = objPoints.Where(p => p.AreaNr == intAreaNr).Min(p => p.Height);
            }
            else
            {
                dblResult = double.MaxValue;
            }

            return dblResult;
        }

        public double GetMaxHeightInArea(int intAreaNr)
        {
            double dblResult;

            if (objPoints.Count(p => p.AreaNr == intAreaNr) > 0)
            {
                dblResult = objPoints.Where(p => p.AreaNr == intAreaNr).Max(p => p.Height);
            }
            else
            {
                // Mirrors the sentinel above: double.MinValue loses every maximum comparison, so
                // an area with no points on this line does not change a running maximum.
                dblResult = double.MinValue;
            }

            return dblResult;
        }

        /// <summary>
        /// Resets the tread count of every point to zero
        /// </summary>
        public void ClearNrTreadsBranch()
        {
            foreach (CInterfacePoint objPoint in Points)
            {
                // Zero here differs from the -1 that a new CInterfacePoint starts with.
                objPoint.NrTreadsBranch = 0;
            }
        }

        public void ResetCellNumber()
        {
            foreach (CInterfacePoint objPoint in Points)
            {
                // The value -1 matches the starting cell number of a new CInterfacePoint.
                objPoint.CellNumber = -1;
            }
        }
    }
}
