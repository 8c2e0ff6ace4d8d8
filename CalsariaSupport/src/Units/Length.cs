/*
 * Holds a length as meters plus a unit used only for input and display, so switching the unit
 * leaves the length unchanged. Conversions read each unit's meters-per-unit factor through the
 * LengthUnit extension methods. Text is read by LengthUnitExtensionMethods.TryParse, and
 * formatting builds a numeric format string for the unit's ToString. The Unit overrides let
 * generic code read the meter value, swap units, step by one shown digit and parse in place.
 */
using System;
using System.Text;

namespace Calsaria.Support.Units
{
    public class Length : Unit
    {
        #region attributes
        private LengthUnit _lengthUnit = LengthUnit.Meter;
        private double _meters;
        #endregion
        #region getters/ setters
        public double InMeters
        {
            get { return _meters; }
            set { _meters = value; }
        }

        public double InUnit
        {
            get { return _lengthUnit.FromMeters(_meters); }
            set { _meters = _lengthUnit.ToMeters(value); }
        }
        public LengthUnit LengthUnit
        {
            get { return _lengthUnit; }
            set { _lengthUnit = value; }
        }
        #endregion

        #region constructors
        public Length()
        {

        }

        public Length(LengthUnit unit, double lengthInUnit)
        {
            // The unit is set before InUnit because InUnit converts through the current unit; in
            // the other order the value would be read in the field's initial unit, Meter.
            LengthUnit = unit;
            InUnit = lengthInUnit;
        }

        public Length(string lengthString)
        {
            // A bare number with no recognised unit is taken as meters. On failure the out
            // arguments have already set the fields to Meter and 0, but the exception means the
            // object is never returned.
            if (!LengthUnitExtensionMethods.TryParse(out _lengthUnit, out _meters, lengthString, LengthUnit.Meter))
            {
                throw new UnitParseException();
            }
        }
        #endregion

        #region explicit operators
        public static explicit operator Length(double lengthInMeters)
        {
            return new Length(LengthUnit.Meter, lengthInMeters);
        }
        public static explicit operator double(Length length)
        {
            return length._meters;
        }
        public static explicit operator Length(string lengthString)
        {
            return new Length(lengthString);
        }
        #endregion
        #region methods

        public Length ToUnit(LengthUnit lengthUnit)
        {
            return new Length() { _lengthUnit = lengthUnit, _meters = _meters };
        }
        #endregion
        #region operators
        public static Length operator +(Length a, Length b)
        {
            // The result keeps a's unit. The sum is taken in meters, converted into a's unit and
            // back again by the constructor: with a factor of 1000 m per unit, 2000 m + 500 m
            // gives 2.5 units, stored as 2500 m.
            return new Length(a.LengthUnit, a.LengthUnit.FromMeters(a.InMeters + b.InMeters));
        }

        public static Length operator -(Length a, Length b)
        {
            return new Length(a.LengthUnit, a.LengthUnit.FromMeters(a.InMeters - b.InMeters));
        }

        public static double operator /(Length a, Length b)
        {
            // Unitless ratio of the meter values; a zero b gives infinity or NaN by double
            // division, not an exception.
            return a._meters / b._meters;
        }

        public override string ToString()
        {
            return ToString(_lengthUnit, _meters, _unitFormatSettings);
        }

        public string ToString(LengthUnit lengthUnit)
        {
            return ToString(lengthUnit, _meters, _unitFormatSettings);
        }

        public string ToString(double lengthInMeters)
        {
            return ToString(_lengthUnit, lengthInMeters, _unitFormatSettings);
        }

        public static string ToString(LengthUnit lengthUnit, double lengthInMeters, UnitFormatSettings unitFormatSettings)
        {
            // Builds a composite format such as "{0:0.00}" for 1 leading and 2 trailing digits, or
            // "{0:0}" when trailing is 0, since the point is then left out; zero or negative
            // counts add no zeros.
            int leadingDigitsCount = unitFormatSettings.LeadingDigits;
            int trailingDigitsCount = unitFormatSettings.TrailingDigits;

            StringBuilder numberFormatStringBuilder = new StringBuilder();
            numberFormatStringBuilder.Append("{0:");
            while (leadingDigitsCount-- > 0)
            {
                numberFormatStringBuilder.Append('0');
            }
            if (trailingDigitsCount > 0)
            {
                numberFormatStringBuilder.Append('.');
            }
            while (trailingDigitsCount-- > 0)
            {
                numberFormatStringBuilder.Append('0');
            }
            numberFormatStringBuilder.Append('}');

            return lengthUnit.ToString(lengthInMeters, numberFormatStringBuilder.ToString(), unitFormatSettings.ShowPostfix);
        }

        #endregion

        public override double Value {
            get { return _meters; }
            set { _meters = value; }
        }
        public override Enum UnitType {
            get { return _lengthUnit; }
            set { if (value is LengthUnit lengthUnit) _lengthUnit = lengthUnit; }
        }

        public override Unit AddStep()
        {
            // One step is one place of the last shown decimal, in meters: with a unit of 1 m and
            // TrailingDigits 2 it adds 0.01 m. The instance itself is changed and returned.
            _meters += _lengthUnit.ToMeters(1.0) / Math.Pow(10, TrailingDigits);
            return this;
        }
        public override Unit SubtractStep()
        {
            _meters -= _lengthUnit.ToMeters(1.0) / Math.Pow(10, TrailingDigits);
            return this;
        }
        public override bool TryParse(string s)
        {
            LengthUnit parsedLengthUnit;
            double parsedMeters;
            // The current unit is the default for a bare number. Only the meter value is taken, so
            // the unit stays as it was, and nothing changes on failure.
            if (!LengthUnitExtensionMethods.TryParse(out parsedLengthUnit, out parsedMeters, s, _lengthUnit))
            {
                return false;
            }
            _meters = parsedMeters;
            return true;
        }

        public override Array GetUnitValues()
        {
            return Enum.GetValues(typeof(LengthUnit));
        }

        public override string ToStringExact()
        {
            return _lengthUnit.ToString(_meters, "{0}", _unitFormatSettings.ShowPostfix);
        }
    }
}
