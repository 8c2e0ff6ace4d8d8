/*
 * Derives a plane z = a + b·y − c·x, either from three given coefficients or from a 3-D point
 * cloud, and reports the tilt angles atan(b) and atan(c). For a cloud, GetCornerPoints picks the
 * points nearest four bottom corners of the bounding box and hands back either three of them or
 * two. The constructor then solves the plane through three points, or builds it from the slope
 * along the line through two. Failures leave the coefficients NaN, and the getters pass that on.
 */
using System;

namespace Calsaria.Support.Maths {
	public class CEndPoint {
		private double m_dEndPoint_PhiX;
		private double m_dEndPoint_PhiY;
		private int m_nXYZSize;
		/// <summary>
		/// Plane coefficients a, b, c at indexes 0, 1, 2, read by the getters below.
		/// </summary>
		private double[] m_dEndPointCoeff = new double[3];

		/// <summary>
		/// Takes the coefficients as given; GetEndPointPhiX/Y compute their angles from these, not
		/// from the stored angle fields.
		/// </summary>
		public CEndPoint(double dblCoeffA, double dblCoeffB, double dblCoeffC) {
			m_dEndPointCoeff[0] = dblCoeffA;
			m_dEndPointCoeff[1] = dblCoeffB;
			m_dEndPointCoeff[2] = dblCoeffC;
		}

		public CEndPoint(double[] pX, double[] pY, double[] pZ) {
			m_nXYZSize = pX.Length;
			CMatrix m1 = new CMatrix(3, 3);
			CMatrix m = new CMatrix(3, 1);
			CMatrix m2;
			double[] Cornerx, Cornery, Cornerz;

			if (GetCornerPoints(pX, pY, pZ, out Cornerx, out Cornery, out Cornerz) == true) {
				// Index 2 still NaN means GetCornerPoints returned only two points, so the plane
				// is built from the line between them.
				if (double.IsNaN(Cornerx[2])) {
					// phi is the XY heading of the edge; after the edge vector is rolled by −phi,
					// psix is taken as atan2 of its Z and X parts.
					double phi = Math.Atan2(Cornery[1] - Cornery[0], Cornerx[1] - Cornerx[0]);
					CVector V = new CVector(Cornerx[1] - Cornerx[0], Cornery[1] - Cornery[0], Cornerz[1] - Cornerz[0]);
					V.Roll(-phi);
					double psix = Math.Atan2(V.Z, V.X);
					// psix is split onto b and c by the heading, and a is chosen so the plane
					// passes through the first point: a + b·y0 − c·x0 = z0.
					m_dEndPointCoeff[1] = Math.Sin(phi) * psix;
					m_dEndPointCoeff[2] = -Math.Cos(phi) * psix;
					m_dEndPointCoeff[0] = Cornerz[0] - m_dEndPointCoeff[1] * Cornery[0] + m_dEndPointCoeff[2] * Cornerx[0];
				} else {
					int i;

					// Each row [1, y, −x]·[a, b, c] = z forces the plane through one corner, and
					// the coefficients start as NaN so they stay NaN if inversion fails. Example:
					// (0,0,1), (1,0,3), (0,1,2) give a = 1, c = −2, b = 1.
					for (i = 0; i < 3; i++) {
						m_dEndPointCoeff[i] = double.NaN;
						m1.Set(i, 0, 1);
						m1.Set(i, 1, Cornery[i]);
						m1.Set(i, 2, -Cornerx[i]);
						m.Set(i, 0, Cornerz[i]);
					}

					// The product m1.Mul(m) is read back as the solution only when InverseTP
					// returns true.
					if (m1.InverseTP() == true) {
						m2 = m1.Mul(m);
						for (i = 0; i < 3; i++) {
							m_dEndPointCoeff[i] = m2.Get(i, 0);
						}
					}
				}

				m_dEndPoint_PhiX = Math.Atan(m_dEndPointCoeff[1]);
				m_dEndPoint_PhiY = Math.Atan(m_dEndPointCoeff[2]);
			} else {
				// Reached when the array lengths differ or no corner case matched.
				m_dEndPointCoeff[0] = m_dEndPointCoeff[1] = m_dEndPointCoeff[2] = double.NaN;
				m_dEndPoint_PhiX = m_dEndPoint_PhiY = double.NaN;
			}
		}

		/// <summary>
		/// Returns false, with every output NaN, when the arrays differ in length or none of the
		/// four cases below matches; the two-point cases leave index 2 NaN, which the constructor
		/// tests.
		/// </summary>
		bool GetCornerPoints(double[] x, double[] y, double[] z, out double[] px, out double[] py, out double[] pz) {
			bool r = false;
			px = new double[3]; py = new double[3]; pz = new double[3];
			px[0] = double.NaN; py[0] = double.NaN; pz[0] = double.NaN;
			px[1] = double.NaN; py[1] = double.NaN; pz[1] = double.NaN;
			px[2] = double.NaN; py[2] = double.NaN; pz[2] = double.NaN;

			if (x.Length == y.Length && x.Length == z.Length) {
				double Xmin = double.MaxValue, Xmax = double.MinValue;
				double Ymin = double.MaxValue, Ymax = double.MinValue;
				double Zmin = double.MaxValue, Zmax = double.MinValue;
				CVector L1 = new CVector(), L2 = new CVector(), L3 = new CVector(), L4 = new CVector();
				double dist12, dist13, dist24, dist34;

				for (int i = 0; i < x.Length; i++) {
					Xmin = x[i] < Xmin ? x[i] : Xmin;
					Xmax = x[i] > Xmax ? x[i] : Xmax;
					Ymin = y[i] < Ymin ? y[i] : Ymin;
					Ymax = y[i] > Ymax ? y[i] : Ymax;
					Zmin = z[i] < Zmin ? z[i] : Zmin;
					Zmax = z[i] > Zmax ? z[i] : Zmax;
				}

				dist12 = dist13 = dist24 = dist34 = double.MaxValue;

				// Corners sought are L1 (Xmin, Ymax), L2 (Xmin, Ymin), L3 (Xmax, Ymin), L4 (Xmax,
				// Ymax), all at Zmin; squared distance with a strict less-than means the earliest
				// point wins ties.
				for (int j = 0; j < x.Length; j++) {
					double d12 = (x[j] - Xmin) * (x[j] - Xmin) + (y[j] - Ymax) * (y[j] - Ymax) + (z[j] - Zmin) * (z[j] - Zmin);
					double d13 = (x[j] - Xmin) * (x[j] - Xmin) + (y[j] - Ymin) * (y[j] - Ymin) + (z[j] - Zmin) * (z[j] - Zmin);
					double d24 = (x[j] - Xmax) * (x[j] - Xmax) + (y[j] - Ymin) * (y[j] - Ymin) + (z[j] - Zmin) * (z[j] - Zmin);
					double d34 = (x[j] - Xmax) * (x[j] - Xmax) + (y[j] - Ymax) * (y[j] - Ymax) + (z[j] - Zmin) * (z[j] - Zmin);
					if (d12 < dist12) { L1.X = x[j]; L1.Y = y[j]; L1.Z = z[j]; dist12 = d12; }
					if (d13 < dist13) { L2.X = x[j]; L2.Y = y[j]; L2.Z = z[j]; dist13 = d13; }
					if (d24 < dist24) { L3.X = x[j]; L3.Y = y[j]; L3.Z = z[j]; dist24 = d24; }
					if (d34 < dist34) { L4.X = x[j]; L4.Y = y[j]; L4.Z = z[j]; dist34 = d34; }
				}

				// Only the XY positions take part in the tests below, so Z is set to 0.
				CVector vL1 = new CVector(L1.X, L1.Y, 0);
				CVector vL2 = new CVector(L2.X, L2.Y, 0);
				CVector vL3 = new CVector(L3.X, L3.Y, 0);
				CVector vL4 = new CVector(L4.X, L4.Y, 0);
				// A positive Z of the ^ result for the edges meeting at L2 accepts L1, L2, L3;
				// otherwise the same test is tried at L4 with L1, L4, L3.
				if (((vL3 - vL2) ^ (vL1 - vL2)).Z > 0) {
					px[0] = L1.X; py[0] = L1.Y; pz[0] = L1.Z;
					px[1] = L2.X; py[1] = L2.Y; pz[1] = L2.Z;
					px[2] = L3.X; py[2] = L3.Y; pz[2] = L3.Z;
					r = true;
				} else if (((vL3 - vL4) ^ (vL1 - vL4)).Z > 0) {
					px[0] = L1.X; py[0] = L1.Y; pz[0] = L1.Z;
					px[1] = L4.X; py[1] = L4.Y; pz[1] = L4.Z;
					px[2] = L3.X; py[2] = L3.Y; pz[2] = L3.Z;
					r = true;
				} else if (vL1 == vL4) {
					px[0] = (L2.Z < L3.Z) ? L2.X : L3.X; py[0] = (L2.Z < L3.Z) ? L2.Y : L3.Y; pz[0] = (L2.Z < L3.Z) ? L2.Z : L3.Z;
					px[1] = (L1.Z < L4.Z) ? L1.X : L4.X; py[1] = (L1.Z < L4.Z) ? L1.Y : L4.Y; pz[1] = (L1.Z < L4.Z) ? L1.Z : L4.Z;
					r = true;
				} else if (vL1 == vL2) {
					px[0] = (L1.Z < L2.Z) ? L1.X : L2.X; py[0] = (L1.Z < L2.Z) ? L1.Y : L2.Y; pz[0] = (L1.Z < L2.Z) ? L1.Z : L2.Z;
					px[1] = (L4.Z < L3.Z) ? L4.X : L3.X; py[1] = (L4.Z < L3.Z) ? L4.Y : L3.Y; pz[1] = (L4.Z < L3.Z) ? L4.Z : L3.Z;
					r = true;
				}
			}

			return r;
		}

		public double Get_Coeff_a() { return (m_dEndPointCoeff[0]); }

		public double Get_Coeff_b() { return (m_dEndPointCoeff[1]); }

		public double Get_Coeff_c() { return (m_dEndPointCoeff[2]); }

		public double GetEndPointPhiX() {
			if (double.IsNaN(m_dEndPointCoeff[1])) return double.NaN;
			return (Math.Atan(m_dEndPointCoeff[1]));
		}

		public double GetEndPointPhiY() {
			if (double.IsNaN(m_dEndPointCoeff[2])) return double.NaN;
			return (Math.Atan(m_dEndPointCoeff[2]));
		}
	}
}
