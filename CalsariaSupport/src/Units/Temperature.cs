using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Calsaria.Support.Units
{
    public class Temperature : Unit
    {
        #region attributes
        private TemperatureUnit _temperatureUnit = TemperatureUnit.Celsius;
        private double _temperatureKelvin;
        private static Temperature _defaultTemperatureFormat = new Temperature();
        #endregion

        public Temperature()
        {
            _temperatureUnit = TemperatureUnitExtensionMethods.ByRegionInfo(RegionInfo.CurrentRegion);
            _temperatureKelvin = _temperatureUnit.ToKelvin(0.0);
            _unitFormatSettings = new UnitFormatSettings(1, 2, true);
        }

        public Temperature(string valueString)
        {
            _temperatureUnit = TemperatureUnitExtensionMethods.ByRegionInfo(RegionInfo.CurrentRegion).Parse(valueString);

            this._temperatureKelvin = Parse(valueString, _temperatureUnit);
            _unitFormatSettings = new UnitFormatSettings(1, 2, true);
        }

        public Temperature(double temperatureKelvin)
        {
            _temperatureUnit = TemperatureUnitExtensionMethods.ByRegionInfo(RegionInfo.CurrentRegion);
            _temperatureKelvin = temperatureKelvin;
            _unitFormatSettings = new UnitFormatSettings(1, 2, true);
        }


        public double TemperatureKelvin
        {
            get { return this._temperatureKelvin; }
            set { this._temperatureKelvin = value; }
        }

        public double InUnit { get => _temperatureUnit.FromKelvin(_temperatureKelvin); 
            set => _temperatureKelvin = _temperatureUnit.ToKelvin(value); }


        public TemperatureUnit TemperatureUnit
        {
            get { return _temperatureUnit; }
            set { _temperatureUnit = value; }
        }

        public static Temperature DefaultTemperatureFormat
        {
            get { return _defaultTemperatureFormat; }
            set { _defaultTemperatureFormat = value ?? new Temperature(); }
        }

        #region methods
        public override string ToString()
        {
            return ToString(_temperatureKelvin, _temperatureUnit, _unitFormatSettings);
        }
        public string ToString(double temperatureKelvin)
        {
            return ToString(temperatureKelvin, this);
        }
        public string ToString(double temperatureKelvin, bool appendPostfix)
        {
            return ToString(temperatureKelvin, this, appendPostfix);
        }

        public static string ToString(double temperatureKelvin, Temperature temperatureFormat)
        {
            return ToString(temperatureKelvin, temperatureFormat.TemperatureUnit, temperatureFormat.UnitFormatSettings);
        }
        public static string ToString(double temperatureKelvin, Temperature temperatureFormat, bool appendPostfix)
        {
            return ToString(temperatureKelvin, temperatureFormat.TemperatureUnit, new UnitFormatSettings(temperatureFormat.LeadingDigits, temperatureFormat.TrailingDigits, appendPostfix));
        }

        public static string ToString(double temperatureKelvin, TemperatureUnit unit, bool appendPostfix)
        {
            return ToString(temperatureKelvin, unit, new UnitFormatSettings(1, 2, appendPostfix));
        }
        public static string ToString(double temperatureKelvin, TemperatureUnit unit, UnitFormatSettings unitFormatSettings)
        {
            StringBuilder numberFormatStringBuilder = new StringBuilder(unitFormatSettings.LeadingDigits + unitFormatSettings.TrailingDigits + 1, unitFormatSettings.LeadingDigits + unitFormatSettings.TrailingDigits + 1);
            for (int i = 0; i < numberFormatStringBuilder.Capacity; i++)
            {
                numberFormatStringBuilder.Append('0');
            }
            numberFormatStringBuilder[unitFormatSettings.LeadingDigits] = '.';

            return $"{string.Format("{0:" + numberFormatStringBuilder + "}", unit.FromKelvin(temperatureKelvin))}{(unitFormatSettings.ShowPostfix ? " " + unit.GetPostfix() : string.Empty)}";
        }

        public static bool TryParse(out double temperatureKelvin, string valueString, TemperatureUnit defaultUnit)
        {
            try
            {
                temperatureKelvin = Parse(valueString, defaultUnit);
                return !double.IsNaN(temperatureKelvin);
            }
            catch (Exception)
            {
                temperatureKelvin = double.NaN;
                return false;
            }
        }

        public static double Parse(string valueString, TemperatureUnit defaultUnit)
        {
            valueString = valueString.Replace(',', '.');
            TemperatureUnit temperatureUnit = defaultUnit.Parse(valueString);
            string regexNumber = @"[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?";
            Match matchResult = Regex.Match(valueString, regexNumber);

            if (matchResult.Success)
                return temperatureUnit.ToKelvin(double.Parse(matchResult.Value, CultureInfo.InvariantCulture));

            return double.NaN;
        }
        #endregion
        #region explicit operators
        public static explicit operator Temperature(string valueString)
        {
            return new Temperature(valueString);
        }
        public static explicit operator Temperature(double valueKelvin)
        {
            return new Temperature(valueKelvin);
        }
        #endregion
        #region implicit operators
        public static implicit operator double(Temperature temperatureFormat)
        {
            return temperatureFormat.TemperatureKelvin;
        }
        #endregion

        public override double Value { get => TemperatureKelvin; set => TemperatureKelvin = value; }
        public override Enum UnitType { get => TemperatureUnit; set => TemperatureUnit = (TemperatureUnit) value; }

        private const string _RegexNumber = @"[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?";

        public override Unit AddStep()
        {
            _temperatureKelvin = _temperatureUnit.ToKelvin(_temperatureUnit.FromKelvin(_temperatureKelvin) + Math.Pow(10, -TrailingDigits));
            return this;
        }

        public override Unit SubtractStep()
        {
            _temperatureKelvin = _temperatureUnit.ToKelvin(_temperatureUnit.FromKelvin(_temperatureKelvin) - Math.Pow(10, -TrailingDigits));
            return this;
        }

        public override bool TryParse(string s)
        {
            double parsedKelvin;
            if (!TryParse(out parsedKelvin, s, _temperatureUnit))
            {
                return false;
            }
            _temperatureKelvin = parsedKelvin;
            return true;
        }

        public override Array GetUnitValues()
        {
            return Enum.GetValues(typeof(TemperatureUnit));
        }

        public override string ToStringExact()
        {
            return _temperatureUnit.FromKelvin(_temperatureKelvin).ToString() + (_unitFormatSettings.ShowPostfix ? _temperatureUnit.GetPostfix() : "");
        }
    }
}
