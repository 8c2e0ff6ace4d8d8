/*
 * Gives each LengthUnit its conversions and postfix by reading the unit's LengthUnitAttribute.
 * Text becomes a meter amount by trying every unit's pattern in enum order. Formatting converts a
 * meter value into the unit and applies a composite format from the caller.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Calsaria.Support.Units
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class LengthUnitExtensionMethods
    {
        public static LengthUnitAttribute GetLengthUnitAttribute(this LengthUnit lengthUnit)
        {
            // The cast throws if the unit's attribute is not a LengthUnitAttribute.
            return (LengthUnitAttribute)lengthUnit.GetUnitAttribute();
        }

        public static string GetPostfix(this LengthUnit lengthUnit)
        {
            return lengthUnit.GetLengthUnitAttribute().PostFix;
        }
        public static double FromMeters(this LengthUnit lengthUnit, double inMeter)
        {
            return lengthUnit.GetLengthUnitAttribute().FromMeters(inMeter);
        }

        public static double ToMeters(this LengthUnit lengthUnit, double inUnit)
        {
            return lengthUnit.GetLengthUnitAttribute().ToMeters(inUnit);
        }

        public static bool IsImperial(this LengthUnit lengthUnit)
        {
            // Only the eight listed units count as imperial; any other value, the meter included,
            // gives false.
            switch (lengthUnit)
            {
                case LengthUnit.Inch:
                case LengthUnit.Links:
                case LengthUnit.Fathom:
                case LengthUnit.Feet:
                case LengthUnit.Yard:
                case LengthUnit.Chain:
                case LengthUnit.Furlongs:
                case LengthUnit.Miles:
                    return true;
                default:
                    return false;
            }
        }

        public static bool TryParse(out LengthUnit lengthUnit, out double lengthInMeter, string lengthString, LengthUnit? defaultLengthUnit)
        {
            bool success = false;
            LengthUnit? firstMatchedLengthUnit = null;
            lengthInMeter = 0;

            // Every match of every unit's pattern adds its amount in meters, so a string that
            // several patterns match is summed. The reported unit is the first in enum order that
            // gave a number. Group 1 must capture the number, and commas are read as decimal
            // points, so "1,5" is 1.5.
            foreach (LengthUnit currentLengthUnit in Enum.GetValues(typeof(LengthUnit)))
            {
                MatchCollection matchCollection = currentLengthUnit.GetLengthUnitAttribute().MatchRegex(lengthString);
                if (matchCollection != null && matchCollection.Count > 0)
                {
                    foreach (Match match in matchCollection)
                    {
                        double lengthInCurrentUnit;
                        if (double.TryParse(match.Groups[1].Value.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lengthInCurrentUnit))
                        {
                            firstMatchedLengthUnit = firstMatchedLengthUnit ?? currentLengthUnit;
                            lengthInMeter += currentLengthUnit.ToMeters(lengthInCurrentUnit);
                            success = true;
                        }
                    }
                }
            }
            // With no pattern match, a bare number is read in the default unit. If no default is
            // given or the number fails to parse, the result is false, with 0 m and Meter.
            if (!success && defaultLengthUnit != null)
            {
                if (double.TryParse(lengthString.Trim(new[] { ' ', }).Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lengthInMeter))
                {
                    lengthInMeter = ((LengthUnit)defaultLengthUnit).ToMeters(lengthInMeter);
                    firstMatchedLengthUnit = defaultLengthUnit;
                    success = true;
                }
            }

            lengthUnit = firstMatchedLengthUnit ?? LengthUnit.Meter;
            return success;
        }

        public static string ToString(this LengthUnit lengthUnit, double lengthInMeters, string numberFormat, bool appendPostfix)
        {
            LengthUnitAttribute lengthUnitAttribute = lengthUnit.GetLengthUnitAttribute();
            // A null format falls back to {0}, and the postfix is appended with no separator.
            return $"{string.Format(numberFormat ?? "{0}", lengthUnit.FromMeters(lengthInMeters))}{(appendPostfix ? lengthUnitAttribute.PostFix : string.Empty)}";
        }
    }
}
