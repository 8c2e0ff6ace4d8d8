/*
 * Lets property editors show and edit a radian double as angle text, taking the unit and layout
 * from the shared TypeConverterPreset.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Calsaria.Support.Units {
	public class AngleUnitTypeConverter : TypeConverter {

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			if (sourceType == typeof(string)) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				double val;
				// Text without a unit is read in the preset's unit. Text that cannot be parsed
				// gives NaN instead of an exception.
				if (Angle.TryParse((string)value, AnglePreset.TypeConverterPreset.AngleUnit, out val)) {
					return val;
				} else {
					return double.NaN;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string)) {
				// The boxed value must be a double. The output includes the unit postfix.
				return Angle.ToString((double)value, AnglePreset.TypeConverterPreset, true);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
