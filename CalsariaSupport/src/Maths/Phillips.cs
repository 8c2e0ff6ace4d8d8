/*
 * Levels a grid of height profiles measured along longitudinal and transversal lines that cross
 * each other. The constructor checks that the line lengths fit the crossing grid and prepares the
 * open figure: areas, heights, an optional adjustment and the closing errors. It then builds a
 * closed copy in which each crossing takes the mean of its two measured heights and the points
 * between crossings are bent to follow. GetHeights and GetPhillipsHeights subtract a tilt plane
 * from the open or the closed figure and lift the result to a minimum of zero. The two deviation
 * methods report the largest height range of any line segment after a per-segment baseline is
 * removed.
 */
using System;

namespace Calsaria.Support.Maths
{
    public class Phillips
    {
        #region attributes

        /// <summary>
        /// These are copied from the figure during construction. A density is the number of point
        /// steps between two crossings, so crossing j of a longitudinal line is its point
        /// j·density.
        /// </summary>
        private double dStepLengthLongLine;
        private int nNumberLongLines;
        private int nMeasuringDensityLongLine;

        private double dStepLengthTransversalLine;
        private int nNumberTransversalLines;
        private int nMeasuringDensityTransversalLine;

        private CInterfaceFigure objFigOpen;
        private CInterfaceFigure objFigClosed;

        /// <summary>
        /// These stay NaN until the figure constructor has run. The default constructor also leaves
        /// both figures null, so the height getters need the other constructor.
        /// </summary>
        public double MaxClosingError { get { return dMaxClosingError; } }
        public double MeanClosingError { get { return dMeanClosingError; } }
        private double dMaxClosingError = Double.NaN;
        private double dMeanClosingError = Double.NaN;
        #endregion

        public Phillips()
        {
        }
        public Phillips(CInterfaceFigure _objFig, int intAdjustLongitudinalLine = -1, int intAdjustTransversalLine = -1)
        {
            //Check for matrix
            objFigOpen = _objFig;

            // A longitudinal line must hold one point per crossing plus density − 1 points in each
            // gap. With 5 transversal lines and a density of 4 that is 4·4 + 1 = 17 points.
            if (objFigOpen.LongitudinalLines[0].Points.Count !=
                (objFigOpen.TransversalLines.Count - 1)
                * objFigOpen.StepDensityLongitudinal + 1)
            {
                throw new GridNotMatchException();
            }

            if (objFigOpen.TransversalLines[0].Points.Count !=
                (objFigOpen.LongitudinalLines.Count - 1)
                 * objFigOpen.StepDensityTransversal + 1)
            {
                throw new GridNotMatchException();
            }

            //Get all w-parameter
            dStepLengthLongLine = objFigOpen.StepDistanceLongitudinal;
            nNumberLongLines = objFigOpen.StepCountLongitudinal;
            nMeasuringDensityLongLine = objFigOpen.StepDensityLongitudinal;
            dStepLengthTransversalLine = objFigOpen.StepDistanceTransversal;
            nNumberTransversalLines = objFigOpen.StepCountTransversal;
            nMeasuringDensityTransversalLine = objFigOpen.StepDensityTransversal;

            //Calc open figure
            objFigOpen.BuildAreas();
            objFigOpen.SetHeights();

            if (intAdjustLongitudinalLine >= 0 && intAdjustTransversalLine >= 0)
            {
                objFigOpen.AdjustLastLines(intAdjustLongitudinalLine, intAdjustTransversalLine);
            }

            // The closing errors are read after area building, height setting and any adjustment,
            // so they describe the open figure in that state.
            dMaxClosingError = objFigOpen.GetMaxClosingError();
            dMeanClosingError = objFigOpen.GetMeanClosingError();

            //Calc closed figure
            objFigClosed = objFigOpen.CopyObject();
            CalculatePhillipsHeights(ref objFigClosed);
            objFigClosed.LiftToMinHeightZero();
        }

        /// <summary>
        /// Each crossing of transversal line j with longitudinal line i appears twice: as point
        /// j·densityLong on the longitudinal line and as point i·densityTrans on the transversal
        /// line. dA and dB keep those two measured heights and a holds their mean. Every line is
        /// then rewritten so that its crossings take the mean. The fine points between crossings
        /// keep their offset from the old straight connection, which is replaced by one through the
        /// means.
        /// </summary>
        private void CalculatePhillipsHeights(ref CInterfaceFigure objFig)
        {
            // m_ALZ counts the transversal lines and gives the first array index; m_Elem counts
            // the longitudinal lines and gives the second.
            int m_ALZ = (objFig.TransversalLines.Count);
            int m_Elem = (objFig.LongitudinalLines.Count);

            double[,] dA = new double[m_ALZ, m_Elem]; //Hilfsarray zum Addieren der verschiedenen Indizes
            double[,] dB = new double[m_ALZ, m_Elem]; //Hilfsarray zum Addieren der verschiedenen Indizes
            double[,] a = new double[m_ALZ, m_Elem];  //Phillips²

            //Einlesen Weiddaten in ArraysH1, H2 (X und Y-Zeilen) -------------------NUR ANGLE DISPERSION------------
            for (int i = 0; i < objFig.LongitudinalLines.Count; i++)	//Einlesen H1
            {
                for (int j = 0; j < objFig.TransversalLines.Count; j++)
                {
                    dA[j, i] = objFig.LongitudinalLines[i].Points[j * nMeasuringDensityLongLine].Height;
                    dB[j, i] = objFig.TransversalLines[j].Points[i * nMeasuringDensityTransversalLine].Height;
                    // All three arrays are filled before any height changes, so the corrections
                    // below still see the measured values.
                    a[j, i] = (objFig.LongitudinalLines[i].Points[j * nMeasuringDensityLongLine].Height + objFig.TransversalLines[j].Points[i * nMeasuringDensityTransversalLine].Height) / 2.0;
                }
            }

            //Amplitudenkorrektion X-Werte---
            for (int i = 0; i < objFig.LongitudinalLines.Count; i++)
            {
                for (int j = 0; j < objFig.TransversalLines.Count - 1; j++)
                {
                    objFig.LongitudinalLines[i].Points[j * nMeasuringDensityLongLine].Height = a[j, i];
                    if (objFig.LongitudinalLines[i].Points[j * nMeasuringDensityLongLine].AreaNr ==
                        objFig.LongitudinalLines[i].Points[(j + 1) * nMeasuringDensityLongLine].AreaNr)
                    {
                        double dAddY;
                        // This case applies when both crossings lie in the same area. Example with
                        // density 2, dA values 1.0 and 2.0, means 1.4 and 1.8, k = 1 and a height
                        // of 1.7: dAddY = 1.7 − 1.5 = 0.2, the new chord point is 1.6, and the new
                        // height is 1.8.
                        double dSteigungPhillips = (a[j + 1, i] - a[j, i]) / nMeasuringDensityLongLine;
                        double dSteigungPolykap = (dA[j + 1, i] - dA[j, i]) / nMeasuringDensityLongLine;
                        for (int k = 1; k < nMeasuringDensityLongLine; k++)
                        {
                            int indexLast = j * nMeasuringDensityLongLine; // Last point in coarse measurement
                            int indexActual = indexLast + k; // actual point in fine meas.
                            // Fine points in a different area from the crossing before them are
                            // left as measured.
                            if (objFig.LongitudinalLines[i].Points[indexActual].AreaNr ==
                                objFig.LongitudinalLines[i].Points[indexLast].AreaNr)
                            {
                                dAddY = objFig.LongitudinalLines[i].Points[indexActual].Height - (dA[j, i] + dSteigungPolykap * k);
                                double dPhillips = a[j, i] + dSteigungPhillips * k;
                                objFig.LongitudinalLines[i].Points[indexActual].Height = dPhillips + dAddY;
                            }
                        }
                    }
                    else
                    {
                        // When the two crossings lie in different areas, a fine point in the
                        // earlier crossing's area shifts by that crossing's change a − dA. A point
                        // in the later crossing's area shifts by the later crossing's change, and
                        // a point in neither area stays unchanged.
                        for (int k = 1; k < nMeasuringDensityLongLine; k++)
                        {
                            int indexLast = j * nMeasuringDensityLongLine;// Last point in coarse measurement
                            int indexNext = (j + 1) * nMeasuringDensityLongLine; // Next point in coarse measurement
                            int indexActual = indexLast + k; // actual point in fine meas.
                            double dAddY;
                            if (objFig.LongitudinalLines[i].Points[indexActual].AreaNr == objFig.LongitudinalLines[i].Points[indexLast].AreaNr)
                            {
                                dAddY = objFig.LongitudinalLines[i].Points[indexActual].Height - dA[j, i];
                                double dYPol1 = a[j, i];
                                objFig.LongitudinalLines[i].Points[indexActual].Height = dYPol1 + dAddY;
                            }
                            else if (objFig.LongitudinalLines[i].Points[indexActual].AreaNr == objFig.LongitudinalLines[i].Points[indexNext].AreaNr)
                            {
                                dAddY = objFig.LongitudinalLines[i].Points[indexActual].Height - dA[j + 1, i];
                                double dYPol1 = a[j + 1, i];
                                objFig.LongitudinalLines[i].Points[indexActual].Height = dYPol1 + dAddY;
                            }
                        }
                    }
                }
                // The j loop stops before the last transversal line, so the mean of the last
                // crossing is written here, to point index StepCountTransversal − 1.
                objFig.LongitudinalLines[i].Points[nNumberTransversalLines - 1].Height = a[objFigOpen.TransversalLines.Count - 1, i];
            }

            //Amplitudenkorrektion Y-Werte+++++++++++++++++++++
            for (int i = 0; i < objFig.TransversalLines.Count; i++)
            {
                // Applies the same correction to the transversal lines, with dB as the measured
                // heights and a indexed as [line, crossing].
                for (int j = 0; j < objFig.LongitudinalLines.Count - 1; j++)
                {
                    objFig.TransversalLines[i].Points[j * nMeasuringDensityTransversalLine].Height = a[i, j];
                    if (objFig.TransversalLines[i].Points[j * nMeasuringDensityTransversalLine].AreaNr ==
                        objFig.TransversalLines[i].Points[(j + 1) * nMeasuringDensityTransversalLine].AreaNr)
                    {
                        double dSteigungPhillips = (a[i, j + 1] - a[i, j]) / nMeasuringDensityTransversalLine;
                        double dSteigungPolykap = (dB[i, j + 1] - dB[i, j]) / nMeasuringDensityTransversalLine;
                        for (int k = 1; k < nMeasuringDensityTransversalLine; k++)
                        {
                            int indexLast = j * nMeasuringDensityTransversalLine;
                            int indexActual = indexLast + k;
                            if (objFig.TransversalLines[i].Points[indexActual].AreaNr ==
                                objFig.TransversalLines[i].Points[indexLast].AreaNr)
                            {
                                double dAddX = objFig.TransversalLines[i].Points[indexActual].Height - (dB[i, j] + dSteigungPolykap * k);
                                double dPhillips = a[i, j] + dSteigungPhillips * k;
                                objFig.TransversalLines[i].Points[indexActual].Height = dPhillips + dAddX;
                            }
                        }
                    }
                    else
                    {
                        for (int k = 1; k < nMeasuringDensityTransversalLine; k++)
                        {
                            int indexLast = j * nMeasuringDensityTransversalLine;  // Last point in coarse measurement
                            int indexNext = (j + 1) * nMeasuringDensityTransversalLine; // Next point in coarse measurement
                            int indexActual = indexLast + k; // actual point in fine meas.
                            double dAddX;
                            if (objFig.TransversalLines[i].Points[indexActual].AreaNr == objFig.TransversalLines[i].Points[indexLast].AreaNr)
                            {
                                dAddX = objFig.TransversalLines[i].Points[indexActual].Height - dB[i, j];
                                double dXPol1 = a[i, j];
                                objFig.TransversalLines[i].Points[indexActual].Height = dXPol1 + dAddX;
                            }
                            else if (objFig.TransversalLines[i].Points[indexActual].AreaNr == objFig.TransversalLines[i].Points[indexNext].AreaNr)
                            {
                                dAddX = objFig.TransversalLines[i].Points[indexActual].Height - dB[i, j + 1];
                                double dXPol1 = a[i, j + 1];
                                objFig.TransversalLines[i].Points[indexActual].Height = dXPol1 + dAddX;
                            }
                        }
                    }
                }
                // As above, the last crossing of each transversal line is written after the loop,
                // to point index StepCountLongitudinal − 1.
                objFig.TransversalLines[i].Points[nNumberLongLines - 1].Height = a[i, objFigOpen.LongitudinalLines.Count - 1];
            }
        }

        /// <summary>
        /// The parameterless getters pass an empty method, which makes GetHeights use the tilt
        /// plane already stored in the figure.
        /// </summary>
        public CInterfaceFigure GetPhillipsHeights()
        {
            return this.GetPhillipsHeights("");
        }
        /// <summary>
        /// Works on the closed figure, whereas GetHeights works on the open one.
        /// </summary>
        public CInterfaceFigure GetPhillipsHeights(string strCantMethod)
        {
            return this.GetHeights(strCantMethod, objFigClosed);
        }
        public CInterfaceFigure GetHeights()
        {
            return this.GetHeights("");
        }
        public CInterfaceFigure GetHeights(string strCantMethod)
        {
            return this.GetHeights(strCantMethod, objFigOpen);
        }

        /// <summary>
        /// Chooses plane coefficients a, b, c and both angles. Into a fresh copy of the open figure
        /// it writes each point's height minus a + b·y − c·x, then lifts the result to a minimum of
        /// zero. Heights are read from _objFig, so that figure must keep the open figure's layout
        /// of lines and points.
        /// </summary>
        private CInterfaceFigure GetHeights(string strCantMethod, CInterfaceFigure _objFig)
        {
            CInterfaceFigure objFig = _objFig;
            double dA = 0;
            double dB = 0;
            double dC = 0;
            double dPhiX = 0;
            double dPhiY = 0;

            //Make calculations
            if (!String.IsNullOrEmpty(strCantMethod))
            {
                // Only the area with the most points is used to find the plane.
                int intAreaIdx = objFig.GetAreaIndexWithMaxPoints;
                int intAreaNr = objFig.Areas[intAreaIdx].AreaNr;
                int intNrPoints = objFig.Areas[intAreaIdx].NrPoints;

                if (strCantMethod == "EndPoint")
                {
                    CInterfacePoint l_objPointUpperLeft = null;
                    CInterfacePoint l_objPointOriginal = null;
                    CInterfacePoint l_objPointLowerRight = null;
                    // The plane comes from three corner points. If GetCornerPoints fails or the
                    // points give a zero cross product, a, b, c and both angles stay 0 and the
                    // heights are only lifted.
                    if (objFig.GetCornerPoints(objFig.Areas[intAreaIdx], out l_objPointUpperLeft, out l_objPointOriginal, out l_objPointLowerRight))
                    {
                        CVector vecX = new CVector(l_objPointUpperLeft.X, l_objPointUpperLeft.Y, l_objPointUpperLeft.Height);
                        CVector vecY = new CVector(l_objPointOriginal.X, l_objPointOriginal.Y, l_objPointOriginal.Height);
                        // The cross product is the plane normal. Multiplying by the sign of its Z
                        // component makes b and c refer to the upward normal, and a stays 0.
                        CVector vecXxY = (new CVector(l_objPointLowerRight.X, l_objPointLowerRight.Y, l_objPointLowerRight.Height) - vecY) ^ (vecX - vecY);
                        double dblMagnitude = vecXxY.Magnitude;

                        if (dblMagnitude > 0)
                        {
                            vecXxY.Normalize();
                            int intSign = Math.Sign(vecXxY.Z);

                            dA = 0;
                            dB = -vecXxY.Y * intSign;
                            dC = vecXxY.X * intSign;
                            dPhiX = Math.Atan(dC);
                            dPhiY = Math.Atan(dB);
                        }
                    }
                }
                else
                {
                    // Any other non-empty method fits a regression plane, and "ISO1101" then
                    // refines it.
                    int m_Elem = objFig.StepCountLongitudinal;
                    int intNumberCrosslinesIrregular = objFig.StepCountTransversal;


                    // The arrays are sized by the area's point count, so the lines read below must
                    // not hold more points of that area than NrPoints.
                    double[] l_X = new double[intNrPoints];
                    double[] l_Y = new double[intNrPoints];
                    double[] l_Z = new double[intNrPoints];

                    int intIdx = 0;
                    for (int i = 0; i < Math.Ceiling((float)intNumberCrosslinesIrregular / (float)nMeasuringDensityLongLine); i++)
                    {
                        for (int j = 0; j < objFig.TransversalLines[i].Points.Count; j++)
                        {
                            CInterfacePoint l_objPoint = objFig.TransversalLines[i].Points[j];
                            if (l_objPoint.AreaNr == intAreaNr)
                            {
                                l_X[intIdx] = l_objPoint.X;
                                l_Y[intIdx] = l_objPoint.Y;
                                l_Z[intIdx] = l_objPoint.Height;
                                intIdx++;
                            }
                        }
                    }

                    for (int i = 0; i < Math.Ceiling((float)m_Elem / (float)nMeasuringDensityTransversalLine); i++)
                    {
                        for (int j = 0; j < objFig.LongitudinalLines[i].Points.Count; j++)
                        {
                            CInterfacePoint l_objPoint = objFig.LongitudinalLines[i].Points[j];
                            if (l_objPoint.AreaNr == intAreaNr)
                            {
                                l_X[intIdx] = l_objPoint.X;
                                l_Y[intIdx] = l_objPoint.Y;
                                l_Z[intIdx] = l_objPoint.Height;
                                intIdx++;
                            }
                        }
                    }

                    // The regression negates X internally, so its plane has the form z = a + b·y −
                    // c·x, the same form that is subtracted below.
                    CLinearRegression lreg = new CLinearRegression(l_X, l_Y, l_Z, intNrPoints);
                    dA = lreg.Get_Coeff_a();
                    dB = lreg.Get_Coeff_b();
                    dC = lreg.Get_Coeff_c();
                    dPhiX = lreg.Get_phiX();
                    dPhiY = lreg.Get_phiY();

                    if (strCantMethod == "ISO1101")
                    {
                        // CISO1101 starts from the regression coefficients, and its a, b, c and
                        // angles replace them.
                        CISO1101 des = new CISO1101(l_X, l_Y, l_Z, intNrPoints, dA, dB, dC);
                        dA = des.Get_Coeff_a();
                        dB = des.Get_Coeff_b();
                        dC = des.Get_Coeff_c();
                        dPhiX = des.GetISO1101PhiX();
                        dPhiY = des.GetISO1101PhiY();
                    }
                }

            }
            else
            {
                dA = _objFig.TiltPlainA;
                dB = _objFig.TiltPlainB;
                dC = _objFig.TiltPlainC;
                dPhiX = _objFig.TiltPlainPhiX;
                dPhiY = _objFig.TiltPlainPhiY;
            }
            // The result is always built on the open figure's structure, even when _objFig is the
            // closed figure.
            CInterfaceFigure objFigNew = objFigOpen.CopyObject();
            objFigNew.TiltPlainA = dA;
            objFigNew.TiltPlainB = dB;
            objFigNew.TiltPlainC = dC;
            objFigNew.TiltPlainPhiX = dPhiX;
            objFigNew.TiltPlainPhiY = dPhiY;

            for (int i = 0; i < objFig.TransversalLines.Count; i++)
            {
                double dX = 0;
                double dY = 0;
                for (int j = 0; j < objFig.TransversalLines[i].Points.Count; j++)
                {
                    dX = objFig.TransversalLines[i].Points[j].X;
                    dY = objFig.TransversalLines[i].Points[j].Y;
                    // Example: a = 1, b = 0.01 and c = 0.02 at x = 100, y = 50 give dZ = 1 + 0.5 −
                    // 2 = −0.5, so the point's height rises by 0.5.
                    double dZ = dA + dB * dY - dC * dX;
                    objFigNew.TransversalLines[i].Points[j].Height = objFig.TransversalLines[i].Points[j].Height - dZ;

                }
            }
            for (int i = 0; i < objFig.LongitudinalLines.Count; i++)
            {
                double dX = 0;
                double dY = 0;
                for (int j = 0; j < objFig.LongitudinalLines[i].Points.Count; j++)
                {
                    dX = objFig.LongitudinalLines[i].Points[j].X;
                    dY = objFig.LongitudinalLines[i].Points[j].Y;
                    double dZ = dA + dB * dY - dC * dX;
                    objFigNew.LongitudinalLines[i].Points[j].Height = objFig.LongitudinalLines[i].Points[j].Height - dZ;

                }
            }
            objFigNew.LiftToMinHeightZero();
            return objFigNew;
        }

        /// <summary>
        /// Splits each longitudinal line into segments, each starting at the line's first point or
        /// at a point with IsFirstPoint set. A straight baseline of height over X is removed from
        /// every segment with two or more points, and the largest max − min height range is
        /// returned. line receives that segment with the source LineNumber; when there are no
        /// points at all, the result is −1 and line is null.
        /// </summary>
        public double GetMaxLongitudinalLineDeviation(String strCantMethod, CInterfaceFigure _objFig, out CInterfaceLine line)
        {
            CInterfaceFigure objFig = _objFig;
            double dblMaxDev = -1;
            CInterfaceLine l_objLineWithMaxDev = null;

            foreach (CInterfaceLine l_LineTemp in objFig.LongitudinalLines)
            {
                int m = 0;
                // i jumps to m, the start of the next segment, so each point falls into exactly
                // one segment.
                for (int i = 0; m < l_LineTemp.Points.Count; i = m)
                {
                    CInterfaceLine l_objTemp = new CInterfaceLine();

                    m = i;
                    while (m < l_LineTemp.Points.Count && (m == i || !l_LineTemp.Points[m].IsFirstPoint))
                    {
                        l_objTemp.AddPoint(l_LineTemp.Points[m]);
                        m++;
                    }

                    if (l_objTemp.Points.Count > 1)
                    {
                        double dA = 0;
                        double dB = 0;

                        double[] x = new double[l_objTemp.Points.Count];
                        double[] y = new double[l_objTemp.Points.Count];

                        for (int j = 0; j < l_objTemp.Points.Count; j++)
                        {
                            x[j] = l_objTemp.Points[j].X;
                            y[j] = l_objTemp.Points[j].Height;
                        }

                        // An empty method leaves a and b at 0, so the range is taken over the
                        // unmodified heights.
                        if (strCantMethod != "")
                        {
                            // The end-point baseline is also used for any two-point segment.
                            // Heights 1 and 3 at X 0 and 10 give b = 0.2 and a = 1.
                            if (strCantMethod == "EndPoint" || l_objTemp.Points.Count == 2)
                            {
                                int intLast = l_objTemp.Points.Count - 1;
                                dB = (y[intLast] - y[0]) / (x[intLast] - x[0]);
                                dA = y[0] - dB * x[0];
                            }
                            else
                            {
                                // The three-argument regression fits a straight line of height
                                // over X.
                                CLinearRegression lreg = new CLinearRegression(x, y, l_objTemp.Points.Count);
                                dA = lreg.Get_Coeff_a();
                                dB = lreg.Get_Coeff_b();

                                if (strCantMethod == "ISO1101")
                                {
                                    CISO1101 des = new CISO1101(x, y, l_objTemp.Points.Count, dA, dB);
                                    dA = des.Get_Coeff_a();
                                    dB = des.Get_Coeff_b();
                                }
                            }
                        }

                        for (int j = 0; j < l_objTemp.Points.Count; j++)
                        {
                            l_objTemp.Points[j].Height -= (dA + dB * l_objTemp.Points[j].X);
                        }
                    }

                    if (l_objTemp.Points.Count > 0)
                    {
                        double l_dblHeight = l_objTemp.GetMaxHeight - l_objTemp.GetMinHeight;
                        // The comparison is strict, so the first segment found keeps the maximum
                        // when ranges tie.
                        if (l_dblHeight > dblMaxDev)
                        {
                            dblMaxDev = l_dblHeight;
                            l_objLineWithMaxDev = l_objTemp;
                            l_objLineWithMaxDev.LineNumber = l_LineTemp.LineNumber;
                        }
                    }
                }
            }
            line = l_objLineWithMaxDev;
            return dblMaxDev;
        }

        /// <summary>
        /// Works like the longitudinal method, but Y is the position along the line for the
        /// baseline.
        /// </summary>
        public double GetMaxTransversalLineDeviation(String strCantMethod, CInterfaceFigure _objFig, out CInterfaceLine line)
        {
            CInterfaceFigure objFig = _objFig;
            double dblMaxDev = -1;
            CInterfaceLine l_objLineWithMaxDev = null;

            foreach (CInterfaceLine l_LineTemp in objFig.TransversalLines)
            {
                int m = 0;
                for (int i = 0; m < l_LineTemp.Points.Count; i = m)
                {
                    CInterfaceLine l_objTemp = new CInterfaceLine();

                    m = i;
                    while (m < l_LineTemp.Points.Count && (m == i || !l_LineTemp.Points[m].IsFirstPoint))
                    {
                        l_objTemp.AddPoint(l_LineTemp.Points[m]);
                        m++;
                    }

                    if (l_objTemp.Points.Count > 1)
                    {
                        double dA = 0;
                        double dB = 0;

                        double[] x = new double[l_objTemp.Points.Count];
                        double[] y = new double[l_objTemp.Points.Count];

                        for (int j = 0; j < l_objTemp.Points.Count; j++)
                        {
                            x[j] = l_objTemp.Points[j].Y;
                            y[j] = l_objTemp.Points[j].Height;
                        }

                        if (strCantMethod != "")
                        {
                            if (strCantMethod == "EndPoint" || l_objTemp.Points.Count == 2)
                            {
                                int intLast = l_objTemp.Points.Count - 1;
                                dB = (y[intLast] - y[0]) / (x[intLast] - x[0]);
                                dA = y[0] - dB * x[0];
                            }
                            else
                            {
                                CLinearRegression lreg = new CLinearRegression(x, y, l_objTemp.Points.Count);
                                dA = lreg.Get_Coeff_a();
                                dB = lreg.Get_Coeff_b();

                                if (strCantMethod == "ISO1101")
                                {
                                    CISO1101 des = new CISO1101(x, y, l_objTemp.Points.Count, dA, dB);
                                    dA = des.Get_Coeff_a();
                                    dB = des.Get_Coeff_b();
                                }
                            }
                        }

                        for (int j = 0; j < l_objTemp.Points.Count; j++)
                        {
                            l_objTemp.Points[j].Height -= (dA + dB * l_objTemp.Points[j].Y);
                        }
                    }

                    if (l_objTemp.Points.Count > 0)
                    {
                        double l_dblHeight = l_objTemp.GetMaxHeight - l_objTemp.GetMinHeight;
                        if (l_dblHeight > dblMaxDev)
                        {
                            dblMaxDev = l_dblHeight;
                            l_objLineWithMaxDev = l_objTemp;
                            l_objLineWithMaxDev.LineNumber = l_LineTemp.LineNumber;
                        }
                    }
                }
            }
            line = l_objLineWithMaxDev;
            return dblMaxDev;
        }


        /// <summary>
        /// Thrown by the constructor when a line's point count does not fit the crossing grid.
        /// </summary>
        private class GridNotMatchException : Exception
        {
            public GridNotMatchException()
            {
            }
        }
    }
}
