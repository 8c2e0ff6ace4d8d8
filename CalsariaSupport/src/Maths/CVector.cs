/*
 * Vector in space (X, Y, Z) for the geometry of CLine, CTriangle and Phillips; a plane vector
 * keeps Z at 0. "*" between two vectors is the dot product, "^" the cross product. Two vectors
 * are equal when all their coordinates are.
 */
using System;

namespace Calsaria.Support.Maths
{
    public class CVector
    {
        public double X;
        public double Y;
        public double Z;

        public CVector()
        {
        }

        public CVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Length of the vector
        /// </summary>
        public double Magnitude
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public double Abs()
        {
            return Magnitude;
        }

        /// <summary>
        /// Scales the vector to length 1; a zero vector stays as it is.
        /// </summary>
        public void Normalize()
        {
            double length = Magnitude;
            if (length > 0.0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        /// <summary>
        /// Turns the vector about the Z axis by angle (radian, counter-clockwise seen from +Z).
        /// </summary>
        public void Roll(double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double x = X * cos - Y * sin;
            Y = X * sin + Y * cos;
            X = x;
        }

        public static CVector operator +(CVector v1, CVector v2)
        {
            return new CVector(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }

        public static CVector operator -(CVector v1, CVector v2)
        {
            return new CVector(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        public static double operator *(CVector v1, CVector v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        public static CVector operator *(CVector v, double d)
        {
            return new CVector(v.X * d, v.Y * d, v.Z * d);
        }

        public static CVector operator /(CVector v, double d)
        {
            return new CVector(v.X / d, v.Y / d, v.Z / d);
        }

        public static CVector operator ^(CVector v1, CVector v2)
        {
            return new CVector(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
        }

        public static bool operator ==(CVector v1, CVector v2)
        {
            if (ReferenceEquals(v1, v2))
                return true;
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return false;
            return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
        }

        public static bool operator !=(CVector v1, CVector v2)
        {
            return !(v1 == v2);
        }

        public override bool Equals(object obj)
        {
            return obj is CVector && this == (CVector)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }
}
