/*
 * Converts an interval between TimeSpan and text for designer-style property editing. Text is
 * parsed with the shared type-converter time settings, and any text that fails to parse becomes a
 * zero interval. A zero interval is shown as the Strings.Generic_Disabled text; other intervals
 * are formatted from their tick count.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Calsaria.Support.Units;
using lordaNor.Controls;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Elements.OutputElements;

public class FileCreationIntervallConverter : TypeConverter
{
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		if (value is string value2)
		{
			if (Time.TryParse(value2, TimeSpanFormatSettings.TypeConverterSettings.DefaultParseUnit, out long value3))
			{
				// The parsed long goes straight into the TimeSpan constructor, which reads it as
				// ticks.
				return new TimeSpan(value3);
			}
			// Text that fails to parse gives a zero interval, which ConvertTo displays as
			// disabled.
			return new TimeSpan(0L);
		}
		return base.ConvertFrom(context, culture, value);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string))
		{
			// Only a tick count of exactly zero maps to the disabled text; any nonzero interval is
			// formatted.
			if (((TimeSpan)value).Ticks == 0L)
			{
				return Strings.Generic_Disabled;
			}
			return Time.ToString(((TimeSpan)value).Ticks, TimeSpanFormatSettings.TypeConverterSettings, TimeSpanFormatSettings.DefaultUnitFormatSettings);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
