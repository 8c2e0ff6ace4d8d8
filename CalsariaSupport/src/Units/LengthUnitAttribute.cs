/*
 * Attaches a meters-per-unit factor to each length unit, converting into meters by multiplying and
 * out of them by dividing. A separate attribute tags members with a length unit type and matches
 * only an attribute holding the same type.
 */
using System;
using System.Text.RegularExpressions;

namespace Calsaria.Support.Units
{
    public class LengthUnitAttribute : UnitAttribute
    {
        private double _inMeters;

        #region constructor and destructor
        public LengthUnitAttribute(double inMeters, string unitPostfix, string regex, string humanFriendlyResourceName) : base(unitPostfix, regex, humanFriendlyResourceName)
        {
            _inMeters = inMeters;
        }

        #endregion

        public double ToMeters(double length)
        {
            // A factor of 0.5 turns 4 units into 2 m, and FromMeters reverses this; a zero factor
            // makes FromMeters give infinity or NaN.
            return length * _inMeters;
        }

        public double FromMeters(double length)
        {
            return length / _inMeters;
        }
    }

    internal class LengthUnitTypeAttribute : Attribute
    {
        private LengthUnitType _lengthUnitType;

        #region constructor and destructor
        public LengthUnitTypeAttribute(LengthUnitType lengthUnitType)
        {
            _lengthUnitType = lengthUnitType;
        }

        public override bool Match(object obj)
        {
            LengthUnitTypeAttribute lengthUnitTypeAttribute = obj as LengthUnitTypeAttribute;
            return (lengthUnitTypeAttribute != null) && lengthUnitTypeAttribute._lengthUnitType == _lengthUnitType;
        }
        #endregion
    }
}
