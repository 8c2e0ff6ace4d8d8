using System;

namespace Calsaria.Support.Maths
{
    internal class CLine
    {
        public int[] m_anIndex = new int[2];
        public int m_anIndexR;
        public int m_anIndexL;

        private CVector[] m_pPoint;

        public CLine()
        {
            m_anIndex[0] = _undf;
            m_anIndex[1] = _undf;
            m_anIndexR = _undf;
            m_anIndexL = _undf;
        }
        public CLine(int nIndex0, int nIndex1, int nIndexR, int nIndexL, CVector[] pPoint)
        {
            m_pPoint = pPoint;
            m_anIndex[0] = nIndex0;
            m_anIndex[1] = nIndex1;
            m_anIndexR = nIndexR;
            m_anIndexL = nIndexL;
        }
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.GetType() != GetType())
                return (base.Equals(obj));
            CLine l_obj = (CLine)obj;
            return m_anIndex[0] == l_obj.m_anIndex[0] && m_anIndex[1] == l_obj.m_anIndex[1] ||
                   m_anIndex[0] == l_obj.m_anIndex[1] && m_anIndex[1] == l_obj.m_anIndex[0]; // Check on both indexes in reverse order
        }

        public override int GetHashCode() // Has to be implemented because of the Equals override 
        {
            return m_anIndex[0] ^ m_anIndex[1]; // Independent of index order, like Equals
        }

        public static bool operator ==(CLine l1, CLine l2)
        {
            if (ReferenceEquals(l1, null))
                return ReferenceEquals(l2, null);
            return (l1.Equals(l2));
        }
        public static bool operator !=(CLine l1, CLine l2)
        {
            return ((l1 == l2) == false);
        }
        public static bool operator <(CLine l1, CLine l2)
        {
            return l1.m_anIndex[0] < l2.m_anIndex[0] || //    Compare both indexes from the left side
                l1.m_anIndex[0] == l2.m_anIndex[0] && l1.m_anIndex[1] < l2.m_anIndex[1];
        }
        public static bool operator >(CLine l1, CLine l2)
        {
            return l2.m_anIndex[0] < l1.m_anIndex[0] || // Compare both indexes from the right side
                 l2.m_anIndex[0] == l1.m_anIndex[0] && l2.m_anIndex[1] < l1.m_anIndex[1];
        }

        //==============================================================================//
        // Flip	: Sorts the indices of the line in correct direction					//
        //==============================================================================//

        public void Flip()
        {
            if (m_anIndex[1] < m_anIndex[0])
            {
                // Trick with the copy Ctor
                CLine l_TempLine = new CLine(m_anIndex[1], m_anIndex[0], m_anIndexL, m_anIndexR, m_pPoint);
                l_TempLine.Flip();
                m_anIndex[0] = l_TempLine.m_anIndex[0];
                m_anIndex[1] = l_TempLine.m_anIndex[1];
                m_anIndexR = l_TempLine.m_anIndexR;
                m_anIndexL = l_TempLine.m_anIndexL;
            }
        }

        public CVector VectorTo(CLine l2)
        {// Returns smallest vector from l to l2
            CVector d0 = m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]]; // Difference between end pts
            CVector d1 = l2.m_pPoint[l2.m_anIndex[1]] - l2.m_pPoint[l2.m_anIndex[0]];
            CVector d10 = d1 ^ d0;

            CVector v = new CVector();

            if (d0.Abs() <= IdentityTolerance)
                return v;

            if (d1.Abs() <= IdentityTolerance)
                return v;

            if (d10.Abs() / d0.Abs() / d1.Abs() < PhiTolerance)
            {	// Lines are parallel
                v = VectorTo(l2.m_pPoint[l2.m_anIndex[0]]);
                return v;
            }

            d10 = d10 / d10.Abs();
            v = d10 * (d10 * (l2.m_pPoint[l2.m_anIndex[0]] - m_pPoint[m_anIndex[0]]));
            return v;
        }

        public CVector VectorTo(CVector v2)
        {
            CVector diff = v2 - m_pPoint[m_anIndex[0]];
            CVector d0 = m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]];

            d0 = d0 / d0.Abs();
            return diff - d0 * (d0 * diff);
        }

        //==============================================================================//
        // GetMiddlePlain	: Gets the plain between two lines but does not cut it	//
        //==============================================================================//
        public double GetMiddlePlain(CLine vL, ref CVector vNEM)
        {

            CVector norm_vector = VectorTo(vL);
            norm_vector = norm_vector / norm_vector.Abs();

            if (norm_vector.Z < 0.0) // Then normal might point the wrong way
                norm_vector *= (-1.0);
            vNEM = norm_vector;
            return (m_pPoint[m_anIndex[0]] + m_pPoint[vL.m_anIndex[0]]) * norm_vector / 2.0;
        }

        private static int _undf = CISO1101._undf; // Undefined point index
                                                   // used in intersection routines 
        private static double PhiTolerance = (Math.PI / 180.0) / 10.0; // In case that two intersection normals
                                                                       // might differ only minimal caused by computing inaccuracy
                                                                       // if angle is smaller use e.g. PhiTol = Pi/180/10 (1/10 of a degree) but no less for numerical reasons
        private static double IdentityTolerance = 0.000001; // Lower threshold about two identical lines (under this length the line is treated as it has no direction)
    }
}
