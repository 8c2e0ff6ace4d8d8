/*
 * Represents a triangle as three indices into a shared CVector point array, with equality, hashing
 * and ordering based only on the index triple. Flip rotates the indices into a canonical start.
 * The geometric queries build the plane normal from the ^ product of the two edges leaving the
 * first vertex, so the index order sets the normal's direction.
 */
using System;
using System.Linq;

namespace Calsaria.Support.Maths
{
    class CTriangle
    {
        /// <summary>
        /// The parameterless constructor puts this marker in all three indices and leaves the point
        /// array null, so such a triangle cannot use the geometric methods.
        /// </summary>
        private static int _undf = CISO1101._undf;

       	/// <summary>
       	/// Equality and ordering compare these position by position, so (0,1,2) and (1,2,0) are
       	/// different triangles even though they share the same points.
       	/// </summary>
       	public int[] m_anIndex = new int[3];

		private CVector[] m_pPoint;

        public CTriangle()
        {
            m_anIndex[0] = _undf;
            m_anIndex[1] = _undf;
            m_anIndex[2] = _undf;
        }

        /// <summary>
        /// The array reference is stored, not copied, and it must contain all three indices.
        /// </summary>
        public CTriangle(int nIndex0, int nIndex1, int nIndex2, CVector[] pPoint)
        {
            m_pPoint = pPoint;
            // Throws if any two indexed points compare equal under CVector's == operator. Repeated
            // indices therefore always fail.
            if (m_pPoint[nIndex0] == m_pPoint[nIndex1] || m_pPoint[nIndex0] == m_pPoint[nIndex2] || m_pPoint[nIndex1] == m_pPoint[nIndex2])
            {
                throw new Exception("Triangle has identical points");
            }
            m_anIndex[0] = nIndex0;
            m_anIndex[1] = nIndex1;
            m_anIndex[2] = nIndex2;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Because the base class is object, an object of another type falls back to reference
            // equality.
            if (obj.GetType() != GetType())
                return base.Equals(obj);

            CTriangle cTriangle = (CTriangle)obj;
            if (m_anIndex[0] == cTriangle.m_anIndex[0] &&
                m_anIndex[1] == cTriangle.m_anIndex[1] &&
                m_anIndex[2] == cTriangle.m_anIndex[2])
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-xor wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                return (m_anIndex[0] * 397 ^ m_anIndex[1]) * 397 ^ m_anIndex[2];
            }
        }

        public static bool operator ==(CTriangle t1, CTriangle t2)
        {
            // ReferenceEquals covers both-null and same-instance. A null left operand with a
            // non-null right operand gives false without calling Equals.
            return ReferenceEquals(t1, t2) || (!ReferenceEquals(t1, null) && t1.Equals(t2));
        }

        public static bool operator !=(CTriangle t1, CTriangle t2)
        {
            return !(t1 == t2);
        }

        public static bool operator <(CTriangle t1, CTriangle t2)
        {
            // Lexicographic comparison of the index triple: (1,5,2) < (1,6,0) because the first
            // indices tie and 5 < 6. A null operand throws.
            if (t1.m_anIndex[0] < t2.m_anIndex[0] ||
                (t1.m_anIndex[0] == t2.m_anIndex[0] && t1.m_anIndex[1] < t2.m_anIndex[1]) ||
                (t1.m_anIndex[0] == t2.m_anIndex[0] && t1.m_anIndex[1] == t2.m_anIndex[1] && t1.m_anIndex[2] < t2.m_anIndex[2]))
            {
                return true;
            }
            return false;
        }

        public static bool operator >(CTriangle t1, CTriangle t2)
        {
            if (t2.m_anIndex[0] < t1.m_anIndex[0] ||
                (t2.m_anIndex[0] == t1.m_anIndex[0] && t2.m_anIndex[1] < t1.m_anIndex[1]) ||
                (t2.m_anIndex[0] == t1.m_anIndex[0] && t2.m_anIndex[1] == t1.m_anIndex[1] && t2.m_anIndex[2] < t1.m_anIndex[2]))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// function changes indices if default direction changes
		/// </summary>
		public void Flip()
		{
			// Rotates the indices while keeping their cyclic order until the smallest comes first.
			// For example, (5,2,7) becomes (2,7,5) and then stops. The temporary triangle re-runs
			// the identical-point check.
			if (m_anIndex[1] < m_anIndex[0] || m_anIndex[2] < m_anIndex[0])
			{
				var cNew = new CTriangle(m_anIndex[1], m_anIndex[2], m_anIndex[0], m_pPoint);
				cNew.Flip();
				m_anIndex[0] = cNew.m_anIndex[0];
				m_anIndex[1] = cNew.m_anIndex[1];
				m_anIndex[2] = cNew.m_anIndex[2];
			}
		}

		/// <summary>
		/// function for evaluating if vP is inside the triangle
		/// </summary>
		public bool PointInPlain(CVector vP, double tol)
		{
			var VecNorm = (m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]]) ^ (m_pPoint[m_anIndex[2]] - m_pPoint[m_anIndex[0]]);
			var dTriangleArea = VecNorm.Abs() * 0.5;
			VecNorm /= VecNorm.Abs();
			// Projects vP along the unit normal onto the triangle's plane.
			var vNearest = vP + VecNorm * (VecNorm * (m_pPoint[m_anIndex[0]] - vP)); // nearest point
			double dSubTriangleAreas = 0;
			for (int i = 0; i < 3; i++)
			{
				dSubTriangleAreas +=
					((m_pPoint[m_anIndex[i]] - vNearest) ^
					 (m_pPoint[m_anIndex[(i + 1) % 3]] - vNearest))
					.Abs() * 0.5;
			}
			// The three sub-areas add up to the full area when the projected point lies inside the
			// triangle and exceed it outside, so the ratio minus 1 is compared with tol.
			if ((dSubTriangleAreas / dTriangleArea) - 1 < tol)
				return true;
			else
				return false;
		}

		/// <summary>
		/// function returns the triangles normal vector
		/// </summary>
		/// <returns></returns>
		public CVector GetNormalVector()
		{
			var vNormal = (m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]]) ^ (m_pPoint[m_anIndex[2]] - m_pPoint[m_anIndex[0]]);
			// For collinear points the zero vector is returned without being normalized.
			if (vNormal.Abs() > 0.0)
				vNormal /= vNormal.Abs();
			return vNormal;
		}

		/// <summary>
		/// function return the distance of vP from plain declared by the triangle
		/// </summary>
		public double DistancePointFromPlain(CVector vP)
		{
			var vNormal = (m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]]) ^ (m_pPoint[m_anIndex[2]] - m_pPoint[m_anIndex[0]]);
			vNormal /= vNormal.Abs();
			// The normal is turned toward non-negative Z. Since the result is an absolute value,
			// this does not change the distance.
			if (vNormal.Z < 0)
				vNormal = vNormal * -1;
			return Math.Abs(vNormal * (vP - m_pPoint[m_anIndex[0]]));
		}

		public double GetMiddlePlain(CVector vP, ref CVector vNEM)
		{
			// The edges are taken in reverse order compared with the other methods. vNEM receives
			// the normal turned toward Z ≥ 0, and the method returns ((vP + first vertex) / 2) ·
			// normal.
			var vNormVec = (m_pPoint[m_anIndex[2]] - m_pPoint[m_anIndex[0]]) ^ (m_pPoint[m_anIndex[1]] - m_pPoint[m_anIndex[0]]);
			vNormVec /= vNormVec.Abs();
			if (vNormVec.Z < 0)
				vNormVec = vNormVec * -1;
			vNEM = vNormVec;
			return ((vP + m_pPoint[m_anIndex[0]]) * vNormVec) / 2;
		}
    }
}
