using System;
using System.ComponentModel;
using System.Globalization;

namespace Calsaria.Support.Units {
	/// <summary>
	/// Converts a temperature in Kelvin to text in the default temperature format and back from
	/// text in any temperature unit; text without a unit is read in the default format's unit.
	/// </summary>
	public class TemperatureUnitTypeConverter : TypeConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			if (sourceType == typeof(string)) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				double kelvin;
				if (Temperature.TryParse(out kelvin, (string)value, Temperature.DefaultTemperatureFormat.TemperatureUnit)) {
					return kelvin;
				} else {
					return double.NaN;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string)) {
				return Temperature.DefaultTemperatureFormat.ToString((double)value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
