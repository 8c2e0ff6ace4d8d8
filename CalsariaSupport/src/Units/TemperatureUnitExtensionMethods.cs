/*
 * Gives each TemperatureUnit its postfix and text pattern by reflecting on the enum field's
 * TemperatureUnitAttribute. Values convert to and from Kelvin, the common base, through fixed
 * formulas. Parse picks a unit by testing each unit's pattern, and ByRegionInfo chooses the
 * default unit from the region code.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Calsaria.Support.Units
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class TemperatureUnitExtensionMethods
    {

        public static TemperatureUnitAttribute GetUnitAttribute(this TemperatureUnit temperatureUnit)
        {
            // Finds the enum member's field by name and reads its attribute; a member without one
            // throws UnitAttributeException.
            TemperatureUnitAttribute temperatureUnitAttribute = (TemperatureUnitAttribute)Attribute.GetCustomAttribute(temperatureUnit.GetType().GetField(temperatureUnit.ToString()), typeof(TemperatureUnitAttribute));
            if (temperatureUnitAttribute != null) return temperatureUnitAttribute;
            else throw new UnitAttributeException("Length unit is missing an attribute");
        }


        public static string GetPostfix(this TemperatureUnit temperatureUnit)
        {
            return temperatureUnit.GetUnitAttribute().PostFix;
        }

        public static string GetRegex(this TemperatureUnit temperatureUnit)
        {
            return temperatureUnit.GetUnitAttribute().Regex.ToString();
        }
        public static bool MatchesRegex(this TemperatureUnit temperatureUnit, string valueString)
        {
            return temperatureUnit.GetUnitAttribute().Regex.IsMatch(valueString);
        }

        public static double ToKelvin(this TemperatureUnit temperatureUnit, double value)
        {
            switch (temperatureUnit)
            {
                case TemperatureUnit.Kelvin:
                    return value;
                case TemperatureUnit.Celsius:
                    return value + 273.15;
                case TemperatureUnit.Fahrenheit:
                    // Fahrenheit goes through Rankine: 32 °F gives (32 + 459.67) * 5 / 9 = 273.15
                    // K.
                    return (value + 459.67) * 5.0 / 9.0;
                case TemperatureUnit.Rankine:
                    return value * 5.0 / 9.0;
                default:
                    // A TemperatureUnit member with no case here and in FromKelvin makes both
                    // methods throw for it.
                    throw new Exception("All units in TemperatureUnit mus be implemented: " + temperatureUnit.ToString());
            }
        }

        public static double FromKelvin(this TemperatureUnit temperatureUnit, double temperatureKelvin)
        {
            switch (temperatureUnit)
            {
                case TemperatureUnit.Kelvin:
                    return temperatureKelvin;
                case TemperatureUnit.Celsius:
                    return temperatureKelvin - 273.15;
                case TemperatureUnit.Fahrenheit:
                    // Inverse of ToKelvin: 273.15 K gives 273.15 * 9 / 5 - 459.67 = 32 °F.
                    return temperatureKelvin * 9.0 / 5.0 - 459.67;
                case TemperatureUnit.Rankine:
                    return temperatureKelvin * 9.0 / 5.0;
                default:
                    throw new Exception("All units in TemperatureUnit mus be implemented: " + temperatureUnit.ToString());
            }
        }

        public static TemperatureUnit Parse(this TemperatureUnit defaultTemperatureUnit, string valueString)
        {
            // Returns the first unit in enum declaration order whose pattern matches, so where
            // patterns overlap the earlier member wins. With no match, the receiver is returned.
            foreach (TemperatureUnit currentTemperatureUnit in Enum.GetValues(typeof(TemperatureUnit)))
            {
                if (currentTemperatureUnit.MatchesRegex(valueString))
                {
                    return currentTemperatureUnit;
                }
            }
            return defaultTemperatureUnit;
        }

        public static TemperatureUnit ByRegionInfo(System.Globalization.RegionInfo region)
        {
            // Only the eight listed region codes give Fahrenheit; every other region, unknown ones
            // included, gets Celsius.
            switch (region.Name)
            {
                //Farenheit countries
                case "BS": //Bahamas
                case "US": //United States of America, 
                case "BZ": //Belize, 
                case "KY": //Cayman Islands, 
                case "PW": //Palau, 
                case "PR": //Puerto Rico, 
                case "GU": //Guam, 
                case "VI": //United States Virgin Islands
                    return TemperatureUnit.Fahrenheit;
                //Celsius countries
                default:
                    return TemperatureUnit.Celsius;
            }
        }
    }
}
