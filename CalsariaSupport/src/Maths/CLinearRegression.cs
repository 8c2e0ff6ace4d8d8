using System;
using System.Runtime.CompilerServices;

namespace Calsaria.Support.Maths
{
    public class CLinearRegression
    {
        private double[] m_dRegressionCoeff;
        private int m_nNoOfSteps;
        private double dLineXY_A = 0.0;
        private double dLineXY_B = 0.0;

        public double[] Line3DToApproximate(double x)
        {
            double[] point = new double[3];
            point[0] = 1;
            point[1] = dLineXY_A + dLineXY_B * x;
            point[2] = -x;
            return point;
        }

        public CLinearRegression(double dblCoeffA, double dblCoeffB, double dblCoeffC)
        {
            m_dRegressionCoeff = new double[3];
            m_dRegressionCoeff[0] = dblCoeffA;
            m_dRegressionCoeff[1] = dblCoeffB;
            m_dRegressionCoeff[2] = dblCoeffC;
        }

        public CLinearRegression(double[] Y, double[] Z, int nNoOfSteps)
        {
            m_nNoOfSteps = nNoOfSteps;

            m_dRegressionCoeff = new double[3];
            m_dRegressionCoeff[0] = 0;
            m_dRegressionCoeff[1] = 0;
            m_dRegressionCoeff[2] = 0;

            Fitab fitab = new Fitab(Y, Z);
            m_dRegressionCoeff[0] = fitab.A;
            m_dRegressionCoeff[1] = fitab.B;
        }

        public CLinearRegression(double[] X, double[] Y, double[] Z, int nNoOfSteps)
        {
            m_nNoOfSteps = nNoOfSteps;

            m_dRegressionCoeff = new double[3];
            m_dRegressionCoeff[0] = 0;
            m_dRegressionCoeff[1] = 0;
            m_dRegressionCoeff[2] = 0;

            CalculateRegression(X, Y, Z);

            if (Math.Abs(Get_phiX()) > 1.5 ||
               Math.Abs(Get_phiY()) > 1.5)
            {
                Fitab fitabXY = new Fitab(X, Y);
                dLineXY_A = fitabXY.A;
                dLineXY_B = fitabXY.B;

                double[] l_weight = new double[nNoOfSteps];
                for (int i = 0; i < nNoOfSteps; ++i)
                {
                    l_weight[i] = 1;
                }

                Fitlin fitlin = new Fitlin(X, Z,
                    l_weight, Line3DToApproximate);

                fitlin.Fit();
                m_dRegressionCoeff[0] = fitlin.A[0];
                m_dRegressionCoeff[1] = fitlin.A[1];
                m_dRegressionCoeff[2] = fitlin.A[2];
            }
        }

        //Calculate regression equation for 
        // y and x coordinate (2D) (MCP holddown) to get offset a, 
        //									 		  tilt angle of the plain to y axis
        //													  tilt angle of the plain to x axis
        private void CalculateRegression(double[] X, double[] Y, double[] Z)
        {
            double sumZ;
            double sumZY;
            double sumZX;
            double sumY;
            double sumX;
            double sumY2;
            double sumYX;
            double sumX2;
            double n;

            // Calculation for refpoints apported over Excel
            CMatrix s_yzx = new CMatrix(3, 1);
            CMatrix m_xyz = new CMatrix(3, 3);
            CMatrix m_xyz_fin = new CMatrix(3, 1);


            sumZ = 0.0;
            sumZY = 0.0;
            sumZX = 0.0;
            n = 0.0;
            sumY = 0.0;
            sumX = 0.0;
            sumY2 = 0.0;
            sumYX = 0.0;
            sumX2 = 0.0;

            for (int i = 0; i < m_nNoOfSteps; ++i)
            {	// Zum Feld s_yzx hinzufügen

                sumZ += Z[i];
                sumZY += Z[i] * Y[i];
                sumZX += Z[i] * (-X[i]);   //Vorzeichenwechsel, da beim MCP-System die x-Achse in die entgegengesetzte Richtung zur Standard-Referenzrichtung shiftet

                n = n + 1;

                sumY += Y[i];
                sumX += (-X[i]);          //Vorzeichenwechsel, da beim MCP-System die x-Achse in die entgegengesetzte Richtung zur Standard-Referenzrichtung shiftet

                sumY2 += Y[i] * Y[i];
                sumYX += Y[i] * (-X[i]);  //Vorzeichenwechsel, da beim MCP-System die x-Achse in die entgegengesetzte Richtung zur Standard-Referenzrichtung shiftet
                sumX2 += (-X[i]) * (-X[i]);//Vorzeichenwechsel, da beim MCP-System die x-Achse in die entgegengesetzte Richtung zur Standard-Referenzrichtung shiftet

            }


            m_xyz.Set(0, 0, n);
            m_xyz.Set(0, 1, sumY);
            m_xyz.Set(0, 2, sumX);
            m_xyz.Set(1, 0, sumY);
            m_xyz.Set(1, 1, sumY2);
            m_xyz.Set(1, 2, sumYX);
            m_xyz.Set(2, 0, sumX);
            m_xyz.Set(2, 1, sumYX);
            m_xyz.Set(2, 2, sumX2);


            s_yzx.Set(0, 0, sumZ);
            s_yzx.Set(1, 0, sumZY);
            s_yzx.Set(2, 0, sumZX);



            // m_xyz hoch -1
            if (!m_xyz.InverseTP())
            {
                m_dRegressionCoeff[0] = m_dRegressionCoeff[1] = m_dRegressionCoeff[2] = double.NaN;
                return;
            }

            // s_yzx * m_xyz
            m_xyz_fin = m_xyz.Mul(s_yzx);

            m_dRegressionCoeff[0] = m_xyz_fin.Get(0, 0);
            m_dRegressionCoeff[1] = m_xyz_fin.Get(1, 0);
            m_dRegressionCoeff[2] = m_xyz_fin.Get(2, 0);
        }

        //Get methods for the regression attributes

        public double Get_z0()
        {//Returns the z-offset of the regression

            return m_dRegressionCoeff[0];
        }

        public double Get_phiX()
        {// Get the tilt angle to the x-axes 
            return Math.Atan(m_dRegressionCoeff[2]);
        }

        public double Get_phiY()
        {// Get the tilt angle to the y-axes 
            return Math.Atan(m_dRegressionCoeff[1]);
        }

        public double Get_Coeff_a()
        {// Get the regression coefficient a
            return m_dRegressionCoeff[0];
        }
        public double Get_Coeff_b()
        {// Get the regression coefficient b
            return m_dRegressionCoeff[1];
        }
        public double Get_Coeff_c()
        {// Get the regression coefficient c
            return m_dRegressionCoeff[2];
        }
    }
}
