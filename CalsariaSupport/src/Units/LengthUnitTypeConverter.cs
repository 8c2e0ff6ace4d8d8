using System;
using System.ComponentModel;
using System.Globalization;

namespace Calsaria.Support.Units {
	/// <summary>
	/// Converts a length in meters to text in meters and back from text in any length unit; text
	/// without a unit is read as meters.
	/// </summary>
	public class LengthUnitTypeConverter : TypeConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			if (sourceType == typeof(string)) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				LengthUnit unit;
				double meters;
				if (LengthUnitExtensionMethods.TryParse(out unit, out meters, (string)value, LengthUnit.Meter)) {
					return meters;
				} else {
					return double.NaN;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string)) {
				return ((Length)(double)value).ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
