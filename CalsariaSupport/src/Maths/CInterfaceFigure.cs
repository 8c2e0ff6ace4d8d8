/*
 * Holds a grid of longitudinal and transversal point lines that cross each other, splits the
 * points into connected areas, and spreads and adjusts point heights over each area. BuildAreas
 * must run first: it flood-fills AreaNr, bounds and centre indices for every area, and SetHeights,
 * GetMaxClosingError(area) and GetCornerPoints pick points by that AreaNr. Lines meet through an
 * index rule: point Pos of longitudinal line L, with Pos a multiple of StepDensityLongitudinal,
 * can meet point L*StepDensityTransversal of transversal line Pos/StepDensityLongitudinal, and
 * IsSamePosition confirms it. Heights travel across such crossings. AdjustLastLines fits a plane
 * to one line pair's height mismatch, and the closing-error methods measure how far heights still
 * disagree around grid cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Calsaria.Support.Maths
{
    /// <summary>
    /// Required by CopyObject, which round-trips the whole figure through BinaryFormatter; the
    /// line, point and area objects it holds must be serializable as well.
    /// </summary>
    [Serializable]
    public class CInterfaceFigure
    {
        public int StepCountLongitudinal
        {
            get { return this.intStepCountLongitudinal; }
            set { this.intStepCountLongitudinal = value; }
        }
        public int StepCountTransversal
        {
            get { return this.intStepCountTransversal; }
            set { this.intStepCountTransversal = value; }
        }

        public double StepDistanceLongitudinal
        {
            get { return this.dblStepDistanceLongitudinal; }
            set { this.dblStepDistanceLongitudinal = value; }
        }
        public double StepDistanceTransversal
        {
            get { return this.dblStepDistanceTransversal; }
            set { this.dblStepDistanceTransversal = value; }
        }

        /// <summary>
        /// Number of point steps on a longitudinal line between two crossings with transversal
        /// lines: only indices that are multiples of it can meet a transversal line, and Pos /
        /// StepDensityLongitudinal gives that line's index. It is an integer divisor throughout, so
        /// it must be at least 1 before BuildAreas or any height or closing-error method runs.
        /// </summary>
        public int StepDensityLongitudinal
        {
            get { return this.intStepDensityLongitudinal; }
            set { this.intStepDensityLongitudinal = value; }
        }
        public int StepDensityTransversal
        {
            get { return this.intStepDensityTransversal; }
            set { this.intStepDensityTransversal = value; }
        }
        private int intStepCountLongitudinal;
        private int intStepCountTransversal;
        private double dblStepDistanceLongitudinal;
        private double dblStepDistanceTransversal;
        private int intStepDensityLongitudinal;
        private int intStepDensityTransversal;

        /// <summary>
        /// Returns the live list, not a copy, so lines added or removed through it change the
        /// figure directly; the order matters because a line's index is part of the crossing index
        /// rule.
        /// </summary>
        public List<CInterfaceLine> LongitudinalLines
        {
            get { return this.objLongitudinalLines; }
        }
        public List<CInterfaceLine> TransversalLines
        {
            get { return this.objTransversalLines; }
        }

        /// <summary>
        /// A list position is not an AreaNr: BuildAreas skips small areas but still uses up their
        /// numbers.
        /// </summary>
        public List<CArea> Areas
        {
            get { return this.objAreas; }
        }

        /// <summary>
        /// Minimum bounding-box span, in the units of the point coordinates, that BuildAreas
        /// requires before it keeps an area; private and fixed at 0.001.
        /// </summary>
        private double dblPositionAccuracy = 0.001;
        private List<CInterfaceLine> objLongitudinalLines = new List<CInterfaceLine>();
        private List<CInterfaceLine> objTransversalLines = new List<CInterfaceLine>();
        private List<CArea> objAreas = new List<CArea>();

        // Ebene um welche die Interface-Punkte gedreht werden
        public double TiltPlainA
        {
            get { return this.dblTiltPlainA; }
            set { this.dblTiltPlainA = value; }
        }
        public double TiltPlainB
        {
            get { return this.dblTiltPlainB; }
            set { this.dblTiltPlainB = value; }
        }
        public double TiltPlainC
        {
            get { return this.dblTiltPlainC; }
            set { this.dblTiltPlainC = value; }
        }
        public double TiltPlainPhiX
        {
            get { return this.dblTiltPlainPhiX; }
            set { this.dblTiltPlainPhiX = value; }
        }
        public double TiltPlainPhiY
        {
            get { return this.dblTiltPlainPhiY; }
            set { this.dblTiltPlainPhiY = value; }
        }

        private double dblTiltPlainA;
        private double dblTiltPlainB;
        private double dblTiltPlainC;
        private double dblTiltPlainPhiX;
        private double dblTiltPlainPhiY;

        /// <summary>
        /// Needed by XmlSerializer in ReadXml. It leaves all step values at zero, so the step
        /// densities must be set before any grid method runs.
        /// </summary>
        public CInterfaceFigure()
        {
        }

        /// <summary>
        /// Takes the given line lists as they are, without copying, so the caller and the figure
        /// share them; Areas starts empty and the tilt plane values stay zero.
        /// </summary>
        public CInterfaceFigure(int intStepCountLongitudinal, int intStepCountTransversal,
            double dblStepDistanceLongitudinal, double dblStepDistanceTransversal,
            int intStepDensityLongitudinal, int intStepDensityTransversal,
            List<CInterfaceLine> objLongitudinalLines, List<CInterfaceLine> objTransversalLines)
        {
            this.intStepCountLongitudinal = intStepCountLongitudinal;
            this.intStepCountTransversal = intStepCountTransversal;
            this.dblStepDistanceLongitudinal = dblStepDistanceLongitudinal;
            this.dblStepDistanceTransversal = dblStepDistanceTransversal;
            this.intStepDensityLongitudinal = intStepDensityLongitudinal;
            this.intStepDensityTransversal = intStepDensityTransversal;
            this.objLongitudinalLines = objLongitudinalLines;
            this.objTransversalLines = objTransversalLines;
        }

        /// <summary>
        /// Starts with empty line lists, to be filled through the Add methods in line-index order.
        /// </summary>
        public CInterfaceFigure(int intStepCountLongitudinal, int intStepCountTransversal,
            double dblStepDistanceLongitudinal, double dblStepDistanceTransversal,
            int intStepDensityLongitudinal, int intStepDensityTransversal)
        {
            this.intStepCountLongitudinal = intStepCountLongitudinal;
            this.intStepCountTransversal = intStepCountTransversal;
            this.dblStepDistanceLongitudinal = dblStepDistanceLongitudinal;
            this.dblStepDistanceTransversal = dblStepDistanceTransversal;
            this.intStepDensityLongitudinal = intStepDensityLongitudinal;
            this.intStepDensityTransversal = intStepDensityTransversal;
        }



        public void AddLongitudinalLine(CInterfaceLine objLine)
        {
            objLongitudinalLines.Add(objLine);
        }

        public void AddTransversalLine(CInterfaceLine objLine)
        {
            objTransversalLines.Add(objLine);
        }

        /// <summary>
        /// AddRange appends in the given order, and each line's resulting index decides which lines
        /// it crosses.
        /// </summary>
        public void AddLongitudinalLineRange(List<CInterfaceLine> objLines)
        {
            objLongitudinalLines.AddRange(objLines);
        }

        public void AddTransversalLineRange(List<CInterfaceLine> objLines)
        {
            objTransversalLines.AddRange(objLines);
        }

        public void AddArea(CArea objArea)
        {
            objAreas.Add(objArea);
        }



        /// <summary>
        /// Marks point 0 of every non-empty line as a segment start. Other points may carry
        /// IsFirstPoint as well, splitting a line into segments; the walks in BuildAreas, the
        /// height methods and the closing-error walkers never cross a segment start.
        /// </summary>
        private void SetFirstPointOfLines()
        {
            foreach (CInterfaceLine objLine in LongitudinalLines)
            {
                if (objLine.Points.Count > 0)
                {
                    objLine.Points[0].IsFirstPoint = true;
                }
            }
            foreach (CInterfaceLine objLine in TransversalLines)
            {
                if (objLine.Points.Count > 0)
                {
                    objLine.Points[0].IsFirstPoint = true;
                }
            }
        }

        /// <summary>
        /// Runs the flood fill: each point not yet in an area seeds a new area, and
        /// SetAreaLongitudinalLine or SetAreaTransversalLine claims the points reachable through
        /// segments and crossings. Longitudinal lines are scanned first, so transversal seeds only
        /// remain for points not reached from any longitudinal line. The result is the size of
        /// Areas, which this method does not clear beforehand.
        /// </summary>
        public int BuildAreas()
        {
            // Segment starts must be marked before the walks, which stop at them.
            SetFirstPointOfLines();
            int intAreaNr = 0;

            //Gleichung Fläche suchen 
            for (int LngiLine = 0; LngiLine < LongitudinalLines.Count; LngiLine++)
            {
                for (int LngiPoint = 0; LngiPoint < LongitudinalLines[LngiLine].Points.Count; LngiPoint++)
                {
                    if (!LongitudinalLines[LngiLine].Points[LngiPoint].IsInAnyArea)
                    {
                        // intAreaNr advances even when an area is dropped, so kept areas can have
                        // gaps in their numbers: if area 1 is too small, Areas holds AreaNr 0 and
                        // 2, and the dropped area's points keep AreaNr 1.
                        CArea objArea = new CArea(intAreaNr);
                        SetAreaLongitudinalLine(ref objArea, LngiLine, LngiPoint);
                        // Must follow the fill, because the centre point comes from the bounds
                        // that CheckSetBorders collected during the walk.
                        GetCenterLines(objArea);
                        // Keeps the area if it has more than one point and spans more than
                        // dblPositionAccuracy in X, or if it spans more than that in Y on its own;
                        // e.g. three points with an X span of 0.5 are kept, while any area with
                        // both spans at or below 0.001 is dropped.
                        if ((objArea.NrPoints > 1 && objArea.XMax - objArea.XMin > dblPositionAccuracy) || objArea.YMax - objArea.YMin > dblPositionAccuracy)
                        {
                            AddArea(objArea);
                        }
                        intAreaNr++;
                    }

                }
            }
            // Here the outer index selects the transversal line and the inner one a point on it.
            for (int TranPoint = 0; TranPoint < TransversalLines.Count; TranPoint++)
            {
                for (int TranLine = 0; TranLine < TransversalLines[TranPoint].Points.Count; TranLine++)
                {
                    if (!TransversalLines[TranPoint].Points[TranLine].IsInAnyArea)
                    {
                        CArea objArea = new CArea(intAreaNr);
                        SetAreaTransversalLine(ref objArea, TranPoint, TranLine);
                        GetCenterLines(objArea);
                        if ((objArea.NrPoints > 1 && objArea.XMax - objArea.XMin > dblPositionAccuracy) || objArea.YMax - objArea.YMin > dblPositionAccuracy)
                        {
                            AddArea(objArea);
                        }
                        intAreaNr++;
                    }
                }

            }
            return objAreas.Count;
        }

        /// <summary>
        /// Claims one segment of a longitudinal line for the area and then branches into every
        /// transversal line crossing the claimed part, which in turn branches back here; together
        /// the two methods form a recursive flood fill. The return value is always -1.
        /// </summary>
        private int SetAreaLongitudinalLine(ref CArea area, int intLine, int intConnectionPoint)
        {
            //sucht von der Berührungs-Point aus agf wenn nicht der erste Punkt, in der Richtung des ersten Punktes eine Drehung, alle gefundenen Punkte erhalten AreaNr.
            int intFirstPoint = intConnectionPoint;
            int intLastPoint = LongitudinalLines[intLine].Points.Count;
            // Walks back from the connection point toward the segment start; the walk stops on a
            // point flagged IsFirstPoint or on a point already in an area.
            while (LongitudinalLines[intLine].Points[intFirstPoint].IsFirstPoint == false && !LongitudinalLines[intLine].Points[intFirstPoint].IsInAnyArea && intFirstPoint >= 0)
            {
                intFirstPoint--;
            }
            // Claims points forward until the next segment start or a point already in an area;
            // intLastPoint becomes that stopping index, or stays the point count at the line end.
            // Pos == intFirstPoint lets the segment's own start point through the IsFirstPoint
            // test.
            for (int Pos = intFirstPoint; Pos < LongitudinalLines[intLine].Points.Count; Pos++)
            {
                if (Pos == intFirstPoint || LongitudinalLines[intLine].Points[Pos].IsFirstPoint == false)
                {
                    if (!LongitudinalLines[intLine].Points[Pos].IsInAnyArea)
                    {
                        LongitudinalLines[intLine].Points[Pos].AreaNr = area.AreaNr;
                        area.IncrementPoints();
                        area.CheckSetBorders(LongitudinalLines[intLine].Points[Pos]);
                    }
                    else
                    {
                        intLastPoint = Pos;
                        break;
                    }
                }
                else
                {
                    intLastPoint = Pos;
                    break;
                }
            }
            for (int Pos = intFirstPoint; Pos < intLastPoint; Pos++)
            {
                int TransLine = Pos / intStepDensityLongitudinal;
                int TransPoint = intLine * intStepDensityTransversal;
                if ((Pos % intStepDensityLongitudinal == 0) && (LongitudinalLines[intLine].Points[Pos].IsSamePosition(TransversalLines[TransLine].Points[TransPoint]))
                               && !TransversalLines[TransLine].Points[TransPoint].IsInAnyArea)
                {
                    SetAreaTransversalLine(ref area, TransLine, TransPoint);
                }
            }
            return -1;
        }

        /// <summary>
        /// Mirror of SetAreaLongitudinalLine with the line kinds swapped: point Pos of transversal
        /// line L meets point L*StepDensityLongitudinal of longitudinal line
        /// Pos/StepDensityTransversal. Returns -1 in every case.
        /// </summary>
        private int SetAreaTransversalLine(ref CArea area, int intLine, int intConnectionPoint)
        {
            int intFirstPoint = intConnectionPoint;
            int intLastPoint = TransversalLines[intLine].Points.Count;
            while (TransversalLines[intLine].Points[intFirstPoint].IsFirstPoint == false && !TransversalLines[intLine].Points[intFirstPoint].IsInAnyArea && intFirstPoint >= 0)
            {
                intFirstPoint--;
            }
            for (int Pos = intFirstPoint; Pos < TransversalLines[intLine].Points.Count; Pos++)
            {
                if (Pos == intFirstPoint || TransversalLines[intLine].Points[Pos].IsFirstPoint == false)
                {
                    if (!TransversalLines[intLine].Points[Pos].IsInAnyArea)
                    {
                        TransversalLines[intLine].Points[Pos].AreaNr = area.AreaNr;
                        area.IncrementPoints();
                        area.CheckSetBorders(TransversalLines[intLine].Points[Pos]);
                    }
                    else
                    {
                        intLastPoint = Pos;
                        break;
                    }
                }
                else
                {
                    intLastPoint = Pos;
                    break;
                }
            }
            for (int Pos = intFirstPoint; Pos < intLastPoint; Pos++)
            {
                int LongLine = Pos / intStepDensityTransversal;
                int LongPoint = intLine * intStepDensityLongitudinal;
                if ((Pos % intStepDensityTransversal == 0) &&
                    (TransversalLines[intLine].Points[Pos].IsSamePosition(LongitudinalLines[LongLine].Points[LongPoint]))
                    && !LongitudinalLines[LongLine].Points[LongPoint].IsInAnyArea)
                {
                    SetAreaLongitudinalLine(ref area, LongLine, LongPoint);
                }
            }
            return -1;
        }

        /// <summary>
        /// Enumerable.Max throws on an empty sequence, so this may only be read once Areas holds at
        /// least one area.
        /// </summary>
        private int GetMaxPointsInArea
        {
            get
            {
                int intMaxPoints = Areas.Max(a2 => a2.NrPoints);
                return intMaxPoints;
            }
        }

        /// <summary>
        /// Returns the list index, not the AreaNr, of the first area with the most points, or -1
        /// when there are no areas; for NrPoints 3, 7, 7 it returns 1.
        /// </summary>
        public int GetAreaIndexWithMaxPoints
        {
            get
            {
                int intMaxPoints = Areas.Count == 0 ? -1 : Areas.Max(a2 => a2.NrPoints);
                int intAreaWithMaxPoints = -1;
                for (int ArePos = 0; ArePos < Areas.Count; ArePos++)
                {
                    if (Areas[ArePos].NrPoints == intMaxPoints)
                    {
                        intAreaWithMaxPoints = ArePos;
                        break;
                    }
                }
                return intAreaWithMaxPoints;
            }
        }

        /// <summary>
        /// Finds the area's point on any longitudinal line nearest to its centre point and stores
        /// its line and point index in the area, or -1 for both if no longitudinal point carries
        /// the AreaNr. Distances are rounded to 10 decimals and compared with &lt;, so among
        /// equally near points the first in line order wins, not one that is nearer only by
        /// rounding noise.
        /// </summary>
        private void GetLongitudinalCenterpoint(CArea area)
        {
            int intArea = area.AreaNr;
            area.CenterLongitudinalLine = -1;
            area.CenterLongitudinalPoint = -1;
            double dblMinDistance = double.MaxValue;
            for (int ArNr = 0; ArNr < LongitudinalLines.Count; ArNr++)
            {
                for (int PoNr = 0; PoNr < LongitudinalLines[ArNr].Points.Count; PoNr++)
                {
                    if (LongitudinalLines[ArNr].Points[PoNr].AreaNr == intArea)
                    {
                        double distance = Math.Round(LongitudinalLines[ArNr].Points[PoNr].Distance(area.CenterPoint), 10);
                        if (distance < dblMinDistance)
                        {
                            dblMinDistance = distance;
                            area.CenterLongitudinalLine = ArNr;
                            area.CenterLongitudinalPoint = PoNr;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same search over the transversal lines, filling the area's transversal centre indices.
        /// </summary>
        private void GetTransversalCenterpoint(CArea area)
        {
            int intArea = area.AreaNr;
            area.CenterTransversalLine = -1;
            area.CenterTransversalPoint = -1;
            double dblMinDistance = double.MaxValue;
            for (int ArNr = 0; ArNr < TransversalLines.Count; ArNr++)
            {
                for (int PoNr = 0; PoNr < TransversalLines[ArNr].Points.Count; PoNr++)
                {
                    if (TransversalLines[ArNr].Points[PoNr].AreaNr == intArea)
                    {
                        double distance = Math.Round(TransversalLines[ArNr].Points[PoNr].Distance(area.CenterPoint), 10);
                        if (distance < dblMinDistance)
                        {
                            dblMinDistance = distance;
                            area.CenterTransversalLine = ArNr;
                            area.CenterTransversalPoint = PoNr;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the area's centre to the middle of its X and Y bounds at height 0, e.g. X 2..6 and
        /// Y 1..3 give (4, 2), then picks the nearest point on each line kind. When both exist but
        /// are not at the same spot, the crossing of the two chosen lines is tried instead.
        /// </summary>
        private void GetCenterLines(CArea area)
        {
            area.CenterPoint = new CInterfacePoint(Math.Round(area.XMin + (area.XMax - area.XMin) / 2.0, 10), Math.Round(area.YMin + (area.YMax - area.YMin) / 2.0, 10), 0.0);
            GetLongitudinalCenterpoint(area);
            GetTransversalCenterpoint(area);

            // All four indices must be set; an area without points on one of the line kinds keeps
            // its nearest-point result.
            if (area.CenterLongitudinalLine >= 0 && area.CenterLongitudinalPoint >= 0 && area.CenterTransversalLine >= 0 && area.CenterTransversalPoint >= 0)
            {
                if (LongitudinalLines[area.CenterLongitudinalLine].Points[area.CenterLongitudinalPoint].IsSamePosition(TransversalLines[area.CenterTransversalLine].Points[area.CenterTransversalPoint]))
                {
                    //alles gut Mittelpunkt und Schnittpunkt liegen auf den Linien
                }
                else//Punkt liegt nicht genau auf den Schnittlinien - eine neue Suche zum Mittelpunkt:
                {
                    int lngPoint = area.CenterTransversalLine * intStepDensityLongitudinal;
                    int tranPoint = area.CenterLongitudinalLine * intStepDensityTransversal;
                    if (LongitudinalLines[area.CenterLongitudinalLine].Points[lngPoint].AreaNr == area.AreaNr &&
                        TransversalLines[area.CenterTransversalLine].Points[tranPoint].AreaNr == area.AreaNr &&
                        LongitudinalLines[area.CenterLongitudinalLine].Points[lngPoint].IsSamePosition(TransversalLines[area.CenterTransversalLine].Points[tranPoint]))
                    {
                        area.CenterLongitudinalPoint = lngPoint;
                        area.CenterTransversalPoint = tranPoint;
                    }
                }
            }
        }



        /// <summary>
        /// Spreads heights over each area, starting from its centre line and branching across
        /// crossings; it needs the centre indices that BuildAreas sets. Areas without a
        /// longitudinal centre point get no heights.
        /// </summary>
        public void SetHeights()
        {
            //höhen für die Flächen setzen
            foreach (CArea area in Areas)
            {
                if (area.CenterLongitudinalLine != -1 && area.CenterLongitudinalPoint != -1)
                {
                    // The start call runs at branch level 0 with 0 steps and no height change;
                    // only if it updates no point does the transversal centre line become the
                    // start.
                    if (!SetHeightsLongitudinalLine(area, 0, 0, LongitudinalLines[area.CenterLongitudinalLine].Points[area.CenterLongitudinalPoint].Distance(area.CenterPoint),
                        area.CenterLongitudinalLine, area.CenterLongitudinalPoint, 0))
                    {
                        SetHeightsTransversalLine(area, 0, 0, TransversalLines[area.CenterTransversalLine].Points[area.CenterTransversalPoint].Distance(area.CenterPoint),
                        area.CenterTransversalLine, area.CenterTransversalPoint, 0);
                    }
                    // Shifts the area by the negative of its lowest height so that height becomes
                    // 0, e.g. heights -2, 1, 3 become 0, 3, 5.
                    LiftHeights(area, -GetMinHeight(area));
                }
            }
        }

        /// <summary>
        /// Propagates heights along one segment of a longitudinal line and then across its
        /// crossings into transversal lines, alternating recursively with
        /// SetHeightsTransversalLine. BranchLevel acts as a marker: a point is rewritten only by a
        /// call at a strictly lower level than its stored one, so the start call at level 0 needs
        /// points whose BranchLevel begins above 0. Returns true if any point of this segment was
        /// rewritten.
        /// </summary>
        private bool SetHeightsLongitudinalLine(CArea area, int intBranchLevel, int intStepsFromCenter, double dblSumDistanceConnectionPointCenterPoint,
            int intLine, int intConnectionPoint, double dblHeightChange)
        {
            bool blnLineSet = false;
            int intFirstPoint = intConnectionPoint;
            // The walk below moves intFirstPoint back from the connection point until a segment
            // start or a point outside this area.
            int intLastPoint = LongitudinalLines[intLine].Points.Count;

            //Anfang der Schiene suchen
            while (LongitudinalLines[intLine].Points[intFirstPoint].IsFirstPoint == false
                && LongitudinalLines[intLine].Points[intFirstPoint].AreaNr == area.AreaNr && intFirstPoint >= 0)
            {
                intFirstPoint--;
            }
            // Every point rewritten on this segment records this entry point's distance to the
            // centre; the crossing test below compares a crossing line's stored value with a
            // point's own distance.
            double dblDistanceconnectionPointCenterPoint = LongitudinalLines[intLine].Points[intConnectionPoint].Distance(area.CenterPoint);
            for (int PointOnLine = intFirstPoint; PointOnLine < LongitudinalLines[intLine].Points.Count; PointOnLine++)
            {
                if (PointOnLine == intFirstPoint || LongitudinalLines[intLine].Points[PointOnLine].IsFirstPoint == false)
                {
                    if (LongitudinalLines[intLine].Points[PointOnLine].AreaNr == area.AreaNr)
                    {
                        if (LongitudinalLines[intLine].Points[PointOnLine].BranchLevel > intBranchLevel)
                        {
                            LongitudinalLines[intLine].Points[PointOnLine].BranchLevel = intBranchLevel;
                            // Steps to reach this line plus the index distance along it: entering
                            // at point 5 after 3 steps gives point 8 the value 6.
                            LongitudinalLines[intLine].Points[PointOnLine].StepsFromCenterPoint = intStepsFromCenter + Math.Abs(PointOnLine - intConnectionPoint);
                            LongitudinalLines[intLine].Points[PointOnLine].StepsFromCenterLine = intStepsFromCenter;
                            double distance = LongitudinalLines[intLine].Points[PointOnLine].Distance(area.CenterPoint);
                            // Adds to the stored sum instead of replacing it, so a point rewritten
                            // again at a lower level accumulates both distances.
                            LongitudinalLines[intLine].Points[PointOnLine].SumDistanceConectionPointToCenterArea += distance;
                            LongitudinalLines[intLine].Points[PointOnLine].DistanceConectionLineToCenterArea = dblDistanceconnectionPointCenterPoint;
                            //Höhe ev. um gemeinsames Maß zurückdrehen - falls es eine Verbindungslinie zu vorherige Linie hat!!
                            LongitudinalLines[intLine].Points[PointOnLine].Height -= dblHeightChange;
                            blnLineSet = true;
                        }
                    }
                    else //Die Schiene ist auf der Position zu Ende falls der Anfangspunkt auch AreaNr = 0 hat
                    {
                        intLastPoint = PointOnLine;
                        break;
                    }
                }
                else //Die Schiene ist auf der Position zu Ende da  IsFirstPoint = true
                {
                    intLastPoint = PointOnLine;
                    break;
                }
            }
            int multiplier = 1;
            // Visits candidate positions outward from the connection point, alternating sides: i =
            // 0, 1, 2, 3, 4 gives offsets 0, +1, -1, +2, -2, because multiplier flips sign each
            // pass and (i + 1) / 2 is integer division. Twice the segment length covers both
            // sides; positions outside [intFirstPoint, intLastPoint) and non-crossing indices are
            // skipped, so near crossings are branched into before far ones.
            for (int i = 0; i < ((intLastPoint - intFirstPoint) * 2); i++)
            {
                multiplier *= -1;
                int Pos = intConnectionPoint + ((i + 1) / 2 * multiplier);
                bool blnVerschobenePosition = (Pos % intStepDensityLongitudinal == 0);
                if ((Pos >= intFirstPoint) && (Pos < intLastPoint) && blnVerschobenePosition)
                {
                    int TransLine = Pos / intStepDensityLongitudinal;
                    int TransPoint = intLine * intStepDensityTransversal;
                    // Branches only at a real crossing whose transversal point is in this area and
                    // whose stored connection-line distance is at least this point's distance to
                    // the centre.
                    if ((LongitudinalLines[intLine].Points[Pos].IsSamePosition(TransversalLines[TransLine].Points[TransPoint]))
                     && (TransversalLines[TransLine].Points[TransPoint].AreaNr == area.AreaNr)
                     && (TransversalLines[TransLine].Points[TransPoint].DistanceConectionLineToCenterArea >= LongitudinalLines[intLine].Points[Pos].Distance(area.CenterPoint)))
                    {
                        // Of those, it enters when the transversal point's distance sum is larger
                        // than this point's, or when its branch level is not below the current
                        // one.
                        if (!(TransversalLines[TransLine].Points[TransPoint].SumDistanceConectionPointToCenterArea <= LongitudinalLines[intLine].Points[Pos].SumDistanceConectionPointToCenterArea)
                            || TransversalLines[TransLine].Points[TransPoint].BranchLevel >= intBranchLevel)
                        {
                            // Height gap at the crossing; the entered line goes one level deeper
                            // and continues the step count from this point.
                            double dblChangeHeight = TransversalLines[TransLine].Points[TransPoint].Height - LongitudinalLines[intLine].Points[Pos].Height;
                            SetHeightsTransversalLine(area, intBranchLevel + 1, LongitudinalLines[intLine].Points[Pos].StepsFromCenterPoint,
                                LongitudinalLines[intLine].Points[Pos].SumDistanceConectionPointToCenterArea,
                                TransLine, TransPoint, dblChangeHeight);
                        }
                    }
                }
            }
            if (blnLineSet)
            {
                // A call that rewrote no point leaves the line's earlier ConnectionPointNr in
                // place.
                LongitudinalLines[intLine].ConnectionPointNr = intConnectionPoint;
            }
            return blnLineSet;
        }

        /// <summary>
        /// Mirror of SetHeightsLongitudinalLine for a transversal line, using the swapped index
        /// rule to find crossings and branching into SetHeightsLongitudinalLine one level deeper.
        /// </summary>
        private bool SetHeightsTransversalLine(CArea area, int intBranchLevel, int intStepsFromCenter, double dblSumDistanceConnectionPointCenterPoint,
            int intLine, int intConnectionPoint, double dblHeightChange)
        {
            bool blnLineSet = false;
            int intFirstPoint = intConnectionPoint;
            int intLastPoint = TransversalLines[intLine].Points.Count;

            //Anfang der Schiene suchen
            while (TransversalLines[intLine].Points[intFirstPoint].IsFirstPoint == false
                && TransversalLines[intLine].Points[intFirstPoint].AreaNr == area.AreaNr && intFirstPoint >= 0)
            {
                intFirstPoint--;
            }
            double dblDistanceconnectionPointCenterPoint = TransversalLines[intLine].Points[intConnectionPoint].Distance(area.CenterPoint);
            for (int Pos = intFirstPoint; Pos < TransversalLines[intLine].Points.Count; Pos++)
            {
                if (Pos == intFirstPoint || TransversalLines[intLine].Points[Pos].IsFirstPoint == false)
                {
                    if (TransversalLines[intLine].Points[Pos].AreaNr == area.AreaNr)
                    {
                        if (TransversalLines[intLine].Points[Pos].BranchLevel > intBranchLevel)
                        {
                            TransversalLines[intLine].Points[Pos].BranchLevel = intBranchLevel;
                            TransversalLines[intLine].Points[Pos].StepsFromCenterPoint = intStepsFromCenter + Math.Abs(Pos - intConnectionPoint);
                            TransversalLines[intLine].Points[Pos].StepsFromCenterLine = intStepsFromCenter;
                            double distance = TransversalLines[intLine].Points[Pos].Distance(area.CenterPoint);
                            TransversalLines[intLine].Points[Pos].SumDistanceConectionPointToCenterArea += distance;
                            TransversalLines[intLine].Points[Pos].DistanceConectionLineToCenterArea = dblDistanceconnectionPointCenterPoint;
                            //Höhe ev. um gemeinsames Maß zurückdrehen - falls es eine Verbindungslinie zu vorherige Linie hat!!
                            TransversalLines[intLine].Points[Pos].Height -= dblHeightChange;
                            blnLineSet = true;
                        }
                    }
                    else //Die Schiene ist auf der Position zu Ende falls der Anfangspunkt auch AreaNr = 0 hat
                    {
                        intLastPoint = Pos;
                        break;
                    }
                }
                else //Die Schiene ist auf der Position zu Ende da  IsFirstPoint = true
                {
                    intLastPoint = Pos;
                    break;
                }
            }
            int multiplier = 1;
            for (int i = 0; i < ((intLastPoint - intFirstPoint) * 2); i++)
            {
                multiplier *= -1;
                // Same outward order as in SetHeightsLongitudinalLine: offsets 0, +1, -1, +2, -2
                // from the connection point.
                int Pos = intConnectionPoint + ((i + 1) / 2 * multiplier);
                bool blnVerschobenePosition = (Pos % intStepDensityTransversal == 0);
                if ((Pos >= intFirstPoint) && (Pos < intLastPoint) && blnVerschobenePosition)
                {
                    int LongLine = Pos / intStepDensityTransversal;
                    int LongPoint = intLine * intStepDensityLongitudinal;
                    if ((TransversalLines[intLine].Points[Pos].IsSamePosition(LongitudinalLines[LongLine].Points[LongPoint]))
                     && (LongitudinalLines[LongLine].Points[LongPoint].AreaNr == area.AreaNr)
                     && (LongitudinalLines[LongLine].Points[LongPoint].DistanceConectionLineToCenterArea >= TransversalLines[intLine].Points[Pos].Distance(area.CenterPoint)))
                    {
                        if (!(LongitudinalLines[LongLine].Points[LongPoint].SumDistanceConectionPointToCenterArea <= TransversalLines[intLine].Points[Pos].SumDistanceConectionPointToCenterArea)
                            || LongitudinalLines[LongLine].Points[LongPoint].BranchLevel >= intBranchLevel)
                        {
                            // Height gap passed into the longitudinal line, shifting it onto this
                            // transversal line's height at the crossing.
                            double dblChangeHeight = LongitudinalLines[LongLine].Points[LongPoint].Height - TransversalLines[intLine].Points[Pos].Height;
                            SetHeightsLongitudinalLine(area, intBranchLevel + 1, TransversalLines[intLine].Points[Pos].StepsFromCenterPoint,
                                TransversalLines[intLine].Points[Pos].SumDistanceConectionPointToCenterArea,
                                LongLine, LongPoint, dblChangeHeight);
                        }
                    }
                }
            }
            if (blnLineSet)
            {
                TransversalLines[intLine].ConnectionPointNr = intConnectionPoint;
            }
            return blnLineSet;
        }



        /// <summary>
        /// Fits a plane to the height mismatch between one longitudinal and one transversal line
        /// and tilts both lines to remove it, with offsets measured from each line's
        /// ConnectionPoint. Returns false without changing heights if an index is out of range, if
        /// the crossing point matches the connection point in X or in Y, or if either line has a
        /// segment start after its first point.
        /// </summary>
        public bool AdjustLastLines(int _intLongitudinalLineToAdjust, int _intTransversalLineToAdjust)
        {
            bool blnSuccessful = true;
            // Any index outside the line lists fails at once, before any point is read.
            if (_intLongitudinalLineToAdjust >= LongitudinalLines.Count || _intLongitudinalLineToAdjust < 0 ||
                _intTransversalLineToAdjust >= TransversalLines.Count || _intTransversalLineToAdjust < 0)
            {
                blnSuccessful = false;
            }
            if (blnSuccessful)
            {
                int intIndexLongitudinalInTransversalLine = _intTransversalLineToAdjust * StepDensityLongitudinal;
                int intIndexTransversalInLongitudinalLine = _intLongitudinalLineToAdjust * StepDensityTransversal;

                // Both offsets must be nonzero: the crossing's X offset goes into A, which is a
                // divisor in the fit below, and its Y offset into D.
                if ((Math.Abs(LongitudinalLines[_intLongitudinalLineToAdjust].Points[intIndexLongitudinalInTransversalLine].X -
                     LongitudinalLines[_intLongitudinalLineToAdjust].ConnectionPoint.X) > 1e-20) &&
                   (Math.Abs(TransversalLines[_intTransversalLineToAdjust].Points[intIndexTransversalInLongitudinalLine].Y -
                     TransversalLines[_intTransversalLineToAdjust].ConnectionPoint.Y) > 1e-20))
                {
                    int intIndexLastPointInLongitudinalLine = LongitudinalLines[_intLongitudinalLineToAdjust].Points.Count - 1;
                    int intIndexLastPointInTransversalLine = TransversalLines[_intTransversalLineToAdjust].Points.Count - 1;
                    // One slot per point of both lines except the shared crossing, which takes the
                    // last slot: lines of 7 and 5 points give 6 + 4 + 1 = 11 slots.
                    int intNumberOfPoints = intIndexLastPointInLongitudinalLine + intIndexLastPointInTransversalLine + 1;
                    double[] dblVectorXLengthOfLine = new double[intNumberOfPoints];
                    double[] dblVectorYLengthOfLine = new double[intNumberOfPoints];
                    double[] dblVectorZChangingHeightOfLine = new double[intNumberOfPoints];
                    int intCount = 0;
                    for (int i = 0; i <= intIndexLastPointInLongitudinalLine; i++)
                    {
                        // A segment start after point 0 means the line is split; the vectors are
                        // still filled, but no heights change.
                        if (i < intIndexLastPointInLongitudinalLine && LongitudinalLines[_intLongitudinalLineToAdjust].Points[i + 1].IsFirstPoint)
                        {
                            blnSuccessful = false;
                        }
                        if (StepDensityLongitudinal > 1 && i % StepDensityLongitudinal != 0) //Die Schienenpunkte sind in den Trassenlinien (verschobene Punkte) Zwischenpunkte hinzufügen, sie schneiden die Konsollinien
                        {
                            dblVectorXLengthOfLine[intCount] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[i].X -
                                LongitudinalLines[_intLongitudinalLineToAdjust].ConnectionPoint.X;
                            dblVectorYLengthOfLine[intCount] = 0.0;
                            dblVectorZChangingHeightOfLine[intCount] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[i].Height -
                                (TransversalLines[i / StepDensityLongitudinal].Points[intIndexTransversalInLongitudinalLine].Height +
                                TransversalLines[(i + StepDensityLongitudinal * 1) / StepDensityLongitudinal].Points[intIndexTransversalInLongitudinalLine].Height) / 2.0;
                            intCount++;
                        }
                        else if (i != intIndexLongitudinalInTransversalLine) //Die übrigen Schienenpunkte der Schwingungsrichtungslinie hinzufügen 
                        {
                            // Other crossing points compare directly with the transversal line
                            // through them; longitudinal entries vary only in X, so their Y stays
                            // 0.
                            dblVectorXLengthOfLine[intCount] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[i].X -
                                 LongitudinalLines[_intLongitudinalLineToAdjust].ConnectionPoint.X;
                            dblVectorYLengthOfLine[intCount] = 0.0;
                            dblVectorZChangingHeightOfLine[intCount] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[i].Height -
                               TransversalLines[i / StepDensityLongitudinal].Points[intIndexTransversalInLongitudinalLine].Height;
                            intCount++;
                        }
                    }
                    for (int i = 0; i <= intIndexLastPointInTransversalLine; i++)
                    {
                        if (i < intIndexLastPointInTransversalLine && TransversalLines[_intTransversalLineToAdjust].Points[i + 1].IsFirstPoint)
                        {
                            blnSuccessful = false;
                        }
                        // Same for the transversal line with X and Y swapped; the mismatch is
                        // again longitudinal height minus transversal height, so both lines'
                        // entries share one sign convention.
                        if (StepDensityTransversal > 1 && i % StepDensityTransversal != 0) //Die Stäbe sind in den Konsollinien (verschobene Punkte) Zwischenpunkte hinzufügen, sie schneiden die Schwingungsrichtunglinien
                        {
                            dblVectorXLengthOfLine[intCount] = 0.0;
                            dblVectorYLengthOfLine[intCount] = TransversalLines[_intTransversalLineToAdjust].Points[i].Y -
                                TransversalLines[_intTransversalLineToAdjust].ConnectionPoint.Y;
                            dblVectorZChangingHeightOfLine[intCount] = (LongitudinalLines[(i) / StepDensityTransversal].Points[intIndexLongitudinalInTransversalLine].Height +
                                LongitudinalLines[(i + StepDensityTransversal * 1) / StepDensityTransversal].Points[intIndexLongitudinalInTransversalLine].Height) / 2.0 -
                                TransversalLines[_intTransversalLineToAdjust].Points[i].Height;
                            intCount++;
                        }
                        else if (i != intIndexTransversalInLongitudinalLine) //Die übrigen Punkte der Konsollinie hinzufügen 
                        {
                            dblVectorXLengthOfLine[intCount] = 0.0;
                            dblVectorYLengthOfLine[intCount] = TransversalLines[_intTransversalLineToAdjust].Points[i].Y -
                                TransversalLines[_intTransversalLineToAdjust].ConnectionPoint.Y;
                            dblVectorZChangingHeightOfLine[intCount] = LongitudinalLines[i / StepDensityTransversal].Points[intIndexLongitudinalInTransversalLine].Height -
                                TransversalLines[_intTransversalLineToAdjust].Points[i].Height;
                            intCount++;
                        }
                    }
                    if (blnSuccessful)
                    {
                        // The shared crossing gets both offsets and the direct height difference
                        // of the two lines there.
                        dblVectorXLengthOfLine[intNumberOfPoints - 1] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[intIndexLongitudinalInTransversalLine].X -
                            LongitudinalLines[_intLongitudinalLineToAdjust].ConnectionPoint.X;
                        dblVectorYLengthOfLine[intNumberOfPoints - 1] = TransversalLines[_intTransversalLineToAdjust].Points[intIndexTransversalInLongitudinalLine].Y -
                            TransversalLines[_intTransversalLineToAdjust].ConnectionPoint.Y;
                        dblVectorZChangingHeightOfLine[intNumberOfPoints - 1] = LongitudinalLines[_intLongitudinalLineToAdjust].Points[intIndexLongitudinalInTransversalLine].Height -
                           TransversalLines[_intTransversalLineToAdjust].Points[intIndexTransversalInLongitudinalLine].Height;

                        // Sums for the least-squares fit z ≈ a·x + b·y through the connection
                        // point: A = Σx², B = Σxy, C = Σxz, D = Σy², E = Σyz. Only the last entry
                        // has both x and y nonzero, so B is just the product of the crossing's
                        // offsets.
                        double A = 0;
                        double B = 0;
                        double C = 0;
                        double D = 0;
                        double E = 0;
                        for (int i = 0; i < intNumberOfPoints; i++)
                        {
                            A += dblVectorXLengthOfLine[i] * dblVectorXLengthOfLine[i];
                            B += dblVectorXLengthOfLine[i] * dblVectorYLengthOfLine[i];
                            C += dblVectorXLengthOfLine[i] * dblVectorZChangingHeightOfLine[i];
                            D += dblVectorYLengthOfLine[i] * dblVectorYLengthOfLine[i];
                            E += dblVectorYLengthOfLine[i] * dblVectorZChangingHeightOfLine[i];
                        }
                        // Solves A·a + B·b = C and B·a + D·b = E: b = (A·E − B·C)/(A·D − B²),
                        // written with both signs flipped, is the transversal slope, and a = (C −
                        // B·b)/A the longitudinal one. Entries (1,0,1), (2,0,2) and (1,1,1) give A
                        // = 6, B = 1, C = 6, D = 1, E = 1, so b = 0 and a = 1.
                        double dblChangingHeightInTransversalDirection = -(A * E - B * C) / (B * B - A * D);
                        double dblChangingHeightInLongitudinalDirection = C / A - (B / A) * dblChangingHeightInTransversalDirection;
                        // intCount restarts and skips the shared crossing, so each point reads
                        // back the slot it filled above, and the crossing reads the last slot.
                        intCount = 0;
                        for (int i = 0; i < intIndexLastPointInLongitudinalLine + 1; i++)
                        {
                            double dblChangingHeight = i != intIndexLongitudinalInTransversalLine ? dblVectorXLengthOfLine[intCount] * dblChangingHeightInLongitudinalDirection : dblVectorXLengthOfLine[intNumberOfPoints - 1] * dblChangingHeightInLongitudinalDirection;
                            // Longitudinal points drop by a·x while transversal points rise by
                            // b·y; both shrink the fitted mismatch (longitudinal minus
                            // transversal), and at the crossing together they remove a·x + b·y.
                            LongitudinalLines[_intLongitudinalLineToAdjust].Points[i].Height -= dblChangingHeight;
                            if (i != intIndexLongitudinalInTransversalLine)
                            {
                                intCount++;
                            }
                        }
                        // The transversal slots follow the longitudinal ones, so intCount carries
                        // on from where the loop above left it.
                        for (int i = 0; i < intIndexLastPointInTransversalLine + 1; i++)
                        {
                            double dblChangingHeight = i != intIndexTransversalInLongitudinalLine ? dblVectorYLengthOfLine[intCount] * dblChangingHeightInTransversalDirection : dblVectorYLengthOfLine[intNumberOfPoints - 1] * dblChangingHeightInTransversalDirection;
                            TransversalLines[_intTransversalLineToAdjust].Points[i].Height += dblChangingHeight;
                            if (i != intIndexTransversalInLongitudinalLine)
                            {
                                intCount++;
                            }
                        }
                    }
                }
                else
                {
                    blnSuccessful = false;
                }
            }
            return blnSuccessful;
        }

        /// <summary>
        /// Lowest height over all lines, as each line's GetMinHeightInArea reports it for this
        /// area.
        /// </summary>
        private double GetMinHeight(CArea area)
        {
            return Math.Min(objLongitudinalLines.Min(l => l.GetMinHeightInArea(area.AreaNr)),
                 objTransversalLines.Min(l => l.GetMinHeightInArea(area.AreaNr)));
        }

        private double GetMaxHeight(CArea area)
        {
            return Math.Max(objLongitudinalLines.Max(l => l.GetMaxHeightInArea(area.AreaNr)),
                 objTransversalLines.Max(l => l.GetMaxHeightInArea(area.AreaNr)));
        }

        /// <summary>
        /// Adds the same value to every point of the area on both line kinds; points of other areas
        /// stay as they are.
        /// </summary>
        private void LiftHeights(CArea area, double dblHeightToLift)
        {
            foreach (CInterfaceLine objLine in objLongitudinalLines)
            {
                foreach (CInterfacePoint objPoint in objLine.Points.Where(p => p.AreaNr == area.AreaNr))
                {
                    objPoint.Height += dblHeightToLift;
                }
            }
            foreach (CInterfaceLine objLine in objTransversalLines)
            {
                foreach (CInterfacePoint objPoint in objLine.Points.Where(p => p.AreaNr == area.AreaNr))
                {
                    objPoint.Height += dblHeightToLift;
                }
            }
        }

        /// <summary>
        /// Applies the same shift as the end of SetHeights to every area in Areas, so each area's
        /// lowest height becomes 0 again.
        /// </summary>
        public void LiftToMinHeightZero()
        {
            foreach (CArea objArea in objAreas)
            {
                LiftHeights(objArea, -GetMinHeight(objArea));
            }
        }

        /// <summary>
        /// Largest crossing mismatch over all areas; 0 when there are no areas or no crossings.
        /// </summary>
        public double GetMaxClosingError()
        {
            double dblMaxClosingError = 0;
            foreach (CArea area in Areas)
            {
                double dblClosingError = GetMaxClosingError(area);
                if (dblClosingError > dblMaxClosingError)
                {
                    dblMaxClosingError = dblClosingError;
                }
            }
            return dblMaxClosingError;
        }

        /// <summary>
        /// Scans every crossing by the index rule and returns the largest absolute height
        /// difference between the longitudinal and transversal point there, or 0 if there is none.
        /// Only the transversal point's AreaNr is checked against the area.
        /// </summary>
        public double GetMaxClosingError(CArea area)
        {
            double dblMaxClosingError = 0;
            for (int LngLine = 0; LngLine < LongitudinalLines.Count; LngLine++)  //   Verschiebung der Schienen in y-Richtung (longitudinal)
            {
                for (int LngPoint = 0; LngPoint < LongitudinalLines[LngLine].Points.Count; LngPoint++)
                {
                    int TransLine = LngPoint / intStepDensityLongitudinal;
                    int TransPoint = LngLine * intStepDensityTransversal;
                    if ((LngPoint % intStepDensityLongitudinal == 0) &&
                        LongitudinalLines[LngLine].Points[LngPoint].IsSamePosition(TransversalLines[TransLine].Points[TransPoint])
                        && TransversalLines[TransLine].Points[TransPoint].AreaNr == area.AreaNr)     //   dann ist es ein Schnittpunkt
                    {
                        // Absolute gap at one crossing, e.g. heights 1.25 and 1.20 give 0.05.
                        double dblClosingError = Math.Abs(TransversalLines[TransLine].Points[TransPoint].Height -
                        LongitudinalLines[LngLine].Points[LngPoint].Height);
                        if (dblClosingError > dblMaxClosingError)
                        {
                            dblMaxClosingError = dblClosingError;
                        }
                    }
                }
            }
            return dblMaxClosingError;
        }

        /// <summary>
        /// Estimates the spread of height misclosure around grid cells. Each search starts on a
        /// longitudinal line at a crossing index and tries to walk a closed loop through
        /// GetClosingErrorLong and GetClosingErrorTrans. Each closed loop's summed height change is
        /// scaled to a four-step cell; the result is the sample standard deviation of those values,
        /// their absolute value for a single loop, or NaN when no loop closes.
        /// </summary>
        public double GetMeanClosingError()
        {
            double dblSumOfClosingErrors;
            double dblSumOfClosingErrorsSquare;
            double dblMaxClosingError;
            int intNrOfTreadsInAllCells;
            int intNrCells;
            int intCountCells;
            foreach (CInterfaceLine line in LongitudinalLines)
            {
                // These run first because the walkers read and write CellNumber and NrTreadsBranch
                // on the points, and NrTreadsBranch builds up over all cell searches of one call.
                line.ClearNrTreadsBranch();
                line.ResetCellNumber();
            }
            foreach (CInterfaceLine line in TransversalLines)
            {
                line.ClearNrTreadsBranch();
                line.ResetCellNumber();
            }
            // Suche erste ungeschlossene Masche in Verschiebungslinien 
            dblSumOfClosingErrors = 0.0;
            dblSumOfClosingErrorsSquare = 0.0;
            dblMaxClosingError = double.MinValue;
            intNrOfTreadsInAllCells = 0;
            intNrCells = 0;
            intCountCells = 0;

            double dblDeltaH, dblMean;
            int intNrSteps;
            // The last longitudinal line and the last crossing of each line start no cell, since a
            // cell needs a next line and a next crossing; with 7 points and density 2, starts are
            // 0, 2 and 4.
            for (int srhLongLine = 0; srhLongLine < (LongitudinalLines.Count) - 1; srhLongLine++)
            {
                for (int srhLongPoint = 0; (srhLongPoint) < LongitudinalLines[srhLongLine].Points.Count - intStepDensityLongitudinal; srhLongPoint += intStepDensityLongitudinal)
                {
                    dblDeltaH = 0.0;
                    dblMean = 0.0;
                    intNrSteps = 0;
                    // Incremented before every search, so each search has its own CellNumber,
                    // which the walkers use to avoid stepping onto points already on the current
                    // loop.
                    intNrCells++;
                    // Starts by moving forward along the longitudinal line; a loop closes only
                    // when a backward move on a transversal line reaches this start point.
                    if (GetClosingErrorLong(intNrCells, srhLongLine, srhLongPoint, srhLongLine, srhLongPoint, 1, out dblDeltaH, out intNrSteps))
                    {
                        if (Math.Abs(dblDeltaH) > dblMaxClosingError)
                        {
                            dblMaxClosingError = Math.Abs(dblDeltaH);
                        }
                        // Scales the closure to a four-step cell: a height change of 0.02 over 8
                        // steps counts as 0.01.
                        dblMean = (dblDeltaH / intNrSteps) * 4;
                        dblSumOfClosingErrors += dblMean;
                        dblSumOfClosingErrorsSquare += (dblMean * dblMean);
                        intNrOfTreadsInAllCells += intNrSteps;
                        intCountCells++;
                    }
                }
            }
            // A single closed loop leaves no spread to estimate, so its scaled closure is returned
            // as an absolute value.
            if (intCountCells == 1)
            {
                return Math.Sqrt(dblSumOfClosingErrorsSquare);
            }
            if (intCountCells > 1)
            {
                // Sample standard deviation √((Σm² − (Σm)²/n)/(n − 1)); values 0.01 and 0.03 give
                // Σm = 0.04, Σm² = 0.001, 0.001 − 0.0008 = 0.0002 and a result near 0.0141.
                // Math.Abs keeps rounding noise from making the root's argument negative.
                return Math.Sqrt(Math.Abs(dblSumOfClosingErrorsSquare - dblSumOfClosingErrors * dblSumOfClosingErrors / intCountCells) / (intCountCells - 1));
            }
            return double.NaN;
        }        

        /// <summary>
        /// Walks a longitudinal line from intCurrentPoint in intDirection (1 or -1), summing height
        /// steps, and at each crossing tries three continuations in order: the transversal line in
        /// the same direction, this line onward from the crossing, and the transversal line in the
        /// opposite direction. The first continuation that closes the loop ends the walk and its
        /// sums are added to this leg's; false means the walk ended without closing.
        /// </summary>
        private bool GetClosingErrorLong(int intCellNumber, int intStartLongLine, int intStartLongPoint,
            int intLine, int intCurrentPoint, int intDirection,
            out double dblDeltaHeight, out int intNrSteps) //dblDeltaHeight und intNrSteps ist die Summe über alle geschlossenen Maschen
        {
            bool blnClosedCells = false;
            // The out values start at zero, so a walk that never steps reports zero.
            dblDeltaHeight = 0.0;
            intNrSteps = 0;
            double dblDeltaHeightLine = 0.0;    //dblDeltaHeight und intNrSteps ist nur die Summe dieser Linie in der Masche
            int intNrStepsLine = 0;
            LongitudinalLines[intLine].Points[intCurrentPoint].CellNumber = intCellNumber;
            // Stops at the line ends, at points already on this loop, at points traversed twice in
            // this run, and at segment borders: forward, a point flagged IsFirstPoint may not be
            // entered; backward, the point just left may not be one.
            for (int Pos = intCurrentPoint + intDirection;
                Pos < LongitudinalLines[intLine].Points.Count && Pos >= 0 && LongitudinalLines[intLine].Points[Pos].CellNumber != intCellNumber &&
                LongitudinalLines[intLine].Points[Pos].NrTreadsBranch < 2 &&
                (
                 (intDirection == 1 && LongitudinalLines[intLine].Points[Pos].IsFirstPoint == false) ||
                 (intDirection == -1 && LongitudinalLines[intLine].Points[Pos + 1].IsFirstPoint == false)
                );
                Pos += intDirection)
            {
                LongitudinalLines[intLine].Points[Pos].CellNumber = intCellNumber;
                LongitudinalLines[intLine].Points[Pos].NrTreadsBranch++;
                // Each leg's steps sum to its end height minus its start height, so around a
                // closed loop the total differs from zero only through the height gaps between
                // longitudinal and transversal points at the turns.
                dblDeltaHeight += (LongitudinalLines[intLine].Points[Pos].Height - LongitudinalLines[intLine].Points[Pos - intDirection].Height);
                intNrSteps++;
                int TransLine = Pos / intStepDensityLongitudinal;
                int TransPoint = intLine * intStepDensityTransversal;
                if ((Pos % intStepDensityLongitudinal == 0) &&
                    (LongitudinalLines[intLine].Points[Pos].IsSamePosition(TransversalLines[TransLine].Points[TransPoint])))
                {
                    //Der Schiene-Punkt ist auf der Linie zu der Konsole

                    if (this.GetClosingErrorTrans(intCellNumber, intStartLongLine, intStartLongPoint, TransLine, TransPoint, intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        // Breaking keeps the successful continuation's sums in dblDeltaHeightLine
                        // and intNrStepsLine for the addition below; a failed attempt's values are
                        // overwritten by the next call.
                        blnClosedCells = true;
                        break;
                    }
                    if (this.GetClosingErrorLong(intCellNumber, intStartLongLine, intStartLongPoint, intLine, Pos, intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        blnClosedCells = true;
                        break;
                    }
                    if (this.GetClosingErrorTrans(intCellNumber, intStartLongLine, intStartLongPoint, TransLine, TransPoint, -intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        blnClosedCells = true;
                        break;
                    }

                }
            }
            if (blnClosedCells)
            {
                // This leg's own steps plus the closed remainder of the loop.
                dblDeltaHeight += dblDeltaHeightLine;
                intNrSteps += intNrStepsLine;
            }
            return blnClosedCells;
        }

        /// <summary>
        /// Transversal counterpart of GetClosingErrorLong, and the only place a loop closes: moving
        /// backward onto the position of the search's start point ends it. At crossings it tries
        /// the longitudinal line in the opposite direction, this line onward, and then the
        /// longitudinal line in the same direction.
        /// </summary>
        private bool GetClosingErrorTrans(int intCellNumber, int intStartLongLine, int intStartLongPoint,
            int intLine, int intCurrentPoint, int intDirection,
            out double dblDeltaHeight, out int intNrSteps) //dblDeltaHeight und intNrSteps ist die Summe über alle geschlossenen Maschen
        {
            bool blnClosedCells = false;
            dblDeltaHeight = 0.0;
            intNrSteps = 0;
            double dblDeltaHeightLine = 0.0;    //dblDeltaHeight und intNrSteps ist nur die Summe dieser linie in der Masche
            int intNrStepsLine = 0;
            TransversalLines[intLine].Points[intCurrentPoint].CellNumber = intCellNumber;
            for (int Pos = intCurrentPoint + intDirection;
                Pos < TransversalLines[intLine].Points.Count && Pos >= 0 && TransversalLines[intLine].Points[Pos].CellNumber != intCellNumber &&
                TransversalLines[intLine].Points[Pos].NrTreadsBranch < 2 &&
                (
                 (intDirection == 1 && TransversalLines[intLine].Points[Pos].IsFirstPoint == false) ||
                 (intDirection == -1 && TransversalLines[intLine].Points[Pos + 1].IsFirstPoint == false)
                );
                Pos += intDirection)
            {
                TransversalLines[intLine].Points[Pos].CellNumber = intCellNumber;
                TransversalLines[intLine].Points[Pos].NrTreadsBranch++;
                dblDeltaHeight += (TransversalLines[intLine].Points[Pos].Height - TransversalLines[intLine].Points[Pos - intDirection].Height);
                intNrSteps++;
                int LongLine = Pos / intStepDensityTransversal;
                int LongPoint = intLine * intStepDensityLongitudinal;
                bool blnVerschobenePosition = (Pos % intStepDensityTransversal == 0);

                // With these preferred turns a loop runs forward on a longitudinal line, forward
                // on a transversal line, backward on a longitudinal line and backward on a
                // transversal line to the start.
                if ((intDirection == -1) &&     //Überprüfung ob ein Stab entgegen seiner bisherigen Bewegungsrichtung wieder auf den Startpunkt trifft
                    (TransversalLines[intLine].Points[Pos].IsSamePosition(LongitudinalLines[intStartLongLine].Points[intStartLongPoint])))
                {
                    blnClosedCells = true;
                    break;
                }
                // Turns only at crossing indices that IsSamePosition confirms.
                if (blnVerschobenePosition && (TransversalLines[intLine].Points[Pos].IsSamePosition(LongitudinalLines[LongLine].Points[LongPoint])))
                {
                    //Der Stab-Punkt ist auf der Linie zu der Konsole
                    if (GetClosingErrorLong(intCellNumber, intStartLongLine, intStartLongPoint, LongLine, LongPoint, -intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        blnClosedCells = true;
                        break;
                    }
                    if (GetClosingErrorTrans(intCellNumber, intStartLongLine, intStartLongPoint, intLine, Pos, intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        blnClosedCells = true;
                        break;
                    }
                    if (GetClosingErrorLong(intCellNumber, intStartLongLine, intStartLongPoint, LongLine, LongPoint, intDirection, out dblDeltaHeightLine, out intNrStepsLine))
                    {
                        blnClosedCells = true;
                        break;
                    }
                }
            }
            if (blnClosedCells)
            {
                dblDeltaHeight += dblDeltaHeightLine;
                intNrSteps += intNrStepsLine;
            }
            return blnClosedCells;
        }

        /// <summary>
        /// For each bounding-box corner (XMin,YMax), (XMin,YMin), (XMax,YMin), (XMax,YMax) at the
        /// area's lowest height, picks the area point with the smallest squared 3D distance; ties
        /// keep the earlier point. If corners 1, 2, 3, or else 1, 4, 3, give a positive Z in the ^
        /// product of their XY edge vectors, they are returned as p1, p2, p3 with true. Otherwise,
        /// if two corner vectors compare equal, only p1 and p2 are set, to the lower of each pair,
        /// and false is returned.
        /// </summary>
        public bool GetCornerPoints(CArea area, out CInterfacePoint p1, out CInterfacePoint p2, out CInterfacePoint p3)
        {
            bool blnisRightSidedSystem = false;
            p1 = null; p2 = null;  p3 = null;
            CInterfacePoint objP1 = null, objP2 = null, objP3 = null, objP4 = null;

            double min1 = double.MaxValue, min2 = double.MaxValue, min3 = double.MaxValue, min4 = double.MaxValue;
            // The area must hold at least one point, or the corner picks stay null and building
            // the vectors below throws.
            double dblMinHeight = GetMinHeight(area);
            foreach (CInterfaceLine line in this.objLongitudinalLines)
            {
                foreach (CInterfacePoint p in line.Points.Where(p => p.AreaNr == area.AreaNr))
                {
                    double ran1 = (((p.X - area.XMin) * (p.X - area.XMin)) + ((p.Y - area.YMax) * (p.Y - area.YMax)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran2 = (((p.X - area.XMin) * (p.X - area.XMin)) + ((p.Y - area.YMin) * (p.Y - area.YMin)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran3 = (((p.X - area.XMax) * (p.X - area.XMax)) + ((p.Y - area.YMin) * (p.Y - area.YMin)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran4 = (((p.X - area.XMax) * (p.X - area.XMax)) + ((p.Y - area.YMax) * (p.Y - area.YMax)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    if (ran1 < min1)
                    {
                        objP1 = p; min1 = ran1;
                    }
                    if (ran2 < min2)
                    {
                        objP2 = p; min2 = ran2;
                    }
                    if (ran3 < min3)
                    {
                        objP3 = p; min3 = ran3;
                    }
                    if (ran4 < min4)
                    {
                        objP4 = p; min4 = ran4;
                    }
                }
            }
            foreach (CInterfaceLine line in this.objTransversalLines)
            {
                foreach (CInterfacePoint p in line.Points.Where(p => p.AreaNr == area.AreaNr))
                {
                    double ran1 = (((p.X - area.XMin) * (p.X - area.XMin)) + ((p.Y - area.YMax) * (p.Y - area.YMax)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran2 = (((p.X - area.XMin) * (p.X - area.XMin)) + ((p.Y - area.YMin) * (p.Y - area.YMin)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran3 = (((p.X - area.XMax) * (p.X - area.XMax)) + ((p.Y - area.YMin) * (p.Y - area.YMin)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    double ran4 = (((p.X - area.XMax) * (p.X - area.XMax)) + ((p.Y - area.YMax) * (p.Y - area.YMax)) + ((p.Height - dblMinHeight) * (p.Height - dblMinHeight)));
                    if (ran1 < min1)
                    {
                        objP1 = p; min1 = ran1;
                    }
                    if (ran2 < min2)
                    {
                        objP2 = p; min2 = ran2;
                    }
                    if (ran3 < min3)
                    {
                        objP3 = p; min3 = ran3;
                    }
                    if (ran4 < min4)
                    {
                        objP4 = p; min4 = ran4;
                    }
                }
            }

            // Only X and Y go into the vectors, so the orientation tests ignore heights.
            CVector p1V = new CVector(objP1.X, objP1.Y, 0);
            CVector p2V = new CVector(objP2.X, objP2.Y, 0);
            CVector p3V = new CVector(objP3.X, objP3.Y, 0);
            CVector p4V = new CVector(objP4.X, objP4.Y, 0);
            #region konvex
            // Tests with corner 2 as the shared vertex; if the Z component is not positive, corner
            // 4 takes its place.
            if (((p3V - p2V) ^ (p1V - p2V)).Z > 0)
            {
                p1 = objP1; p2 = objP2; p3 = objP3;
                blnisRightSidedSystem = true;
            }
            else
                #endregion
                #region reflex
                if (((p3V - p4V) ^ (p1V - p4V)).Z > 0)
                {
                    p1 = objP1; p2 = objP4; p3 = objP3;
                    blnisRightSidedSystem = true;
                }
                else
                    #endregion
                    #region dreieck
                    if (p1V == p4V)
                {
                    // Corners 1 and 4 compare equal, so only two distinct sides remain and each
                    // output takes the lower point of a pair.
                    p1 = objP2.Height < objP3.Height ? objP2 : objP3;
                    p2 = objP1.Height < objP4.Height ? objP1 : objP4;
                }
                else if (p1V == p2V)
                {
                    p1 = objP1.Height < objP2.Height ? objP1 : objP2;
                    p2 = objP4.Height < objP3.Height ? objP4 : objP3;
                }
            #endregion
            return blnisRightSidedSystem;
        }

        #region Archivierung

        /// <summary>
        /// Deep copy of the figure: lines, points and areas are new objects, so changing the copy
        /// leaves this figure as it is.
        /// </summary>
        public CInterfaceFigure CopyObject()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                // Rewinds after writing, or Deserialize would start at the end of the stream.
                stream.Position = 0;
                return (CInterfaceFigure)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Asks for the target file with a save dialog.
        /// </summary>
        public void WriteXml()
        {
            WriteXml(null);
        }
        /// <summary>
        /// With a null name a save dialog asks for the file, and cancelling returns without
        /// writing; otherwise the file is created or overwritten. XmlSerializer writes the public
        /// properties only, so private fields such as dblPositionAccuracy are not stored and come
        /// back from their initialisers when reading.
        /// </summary>
        public void WriteXml(string strFileName)
        {
            StreamWriter Flow;
            if (strFileName == null)
            {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "Xml Files (*.xml)|*.xml";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    strFileName = saveFileDialog1.FileName;
                }
                else
                {
                    return;
                }
            }
            Flow = new StreamWriter(strFileName);
            XmlSerializer objGeoInterface = new XmlSerializer(typeof(CInterfaceFigure));
            objGeoInterface.Serialize(Flow, this);
            Flow.Flush();
            Flow.Close();
            Flow.Dispose();
        }

        /// <summary>
        /// Asks for the source file with an open dialog.
        /// </summary>
        public static CInterfaceFigure ReadXml()
        {
            return ReadXml(null);
        }

        /// <summary>
        /// With a null name an open dialog asks for the file, and cancelling returns null. The
        /// figure is built through the parameterless constructor and filled from the XML; the
        /// finally block closes the file even when deserialization throws, and the exception still
        /// reaches the caller.
        /// </summary>
        public static CInterfaceFigure ReadXml(string strFileName)
        {
            StreamReader Flow;
            if (strFileName == null)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = "Xml Files (*.xml)|*.xml";
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    strFileName = openFileDialog1.FileName;
                }
                else
                {
                    return null;
                }
            }
            Flow = new StreamReader(strFileName);
            XmlSerializer objGeoInterface = new XmlSerializer(typeof(CInterfaceFigure));
            CInterfaceFigure objPoints;
            try
            {
                objPoints = (CInterfaceFigure)objGeoInterface.Deserialize(Flow);
            }
            finally
            {
                Flow.Close();
                Flow.Dispose();
            }
            return objPoints;
        }
        #endregion
    }
}
