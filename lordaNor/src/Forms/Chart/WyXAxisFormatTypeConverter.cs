/*
 * Converts between WyXAxisFormatType values and localized texts for a property grid.
 * ConvertToString maps DateTimeAbsolute to its own text and every other value to the
 * seconds-relative text. ConvertTo and ConvertFrom both go through ConvertToString, so the grid
 * shows and accepts the same strings. Text that matches no value, and other types, fall back to
 * EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using lordaNor.Resources;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// Shows the x axis formats by their texts.
    /// </summary>
    class WyXAxisFormatTypeConverter : EnumConverter
    {
        /// <summary>
        /// Hands the enum type to EnumConverter, which the fallback paths use to work with member
        /// names.
        /// </summary>
        public WyXAxisFormatTypeConverter()
            : base(typeof(WyXAxisFormatType))
        {
        }

        public static string ConvertToString(WyXAxisFormatType xAxisFormatType)
        {
            switch (xAxisFormatType)
            {
                case WyXAxisFormatType.DateTimeAbsolute:
                    return Strings.Chart_XScaleType_DateTimeAbsolute;
                default:
                    return Strings.Chart_XScaleType_SecondsRelative;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is WyXAxisFormatType)
            {
                return ConvertToString((WyXAxisFormatType)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Returns the first value, in Enum.GetValues order, whose text equals the input
                // exactly; the comparison is case-sensitive, so other casing goes to the base
                // parser.
                foreach (WyXAxisFormatType xAxisFormatType in Enum.GetValues(typeof(WyXAxisFormatType)))
                {
                    if (ConvertToString(xAxisFormatType) == text)
                    {
                        return xAxisFormatType;
                    }
                }
            }

            // Non-string input, or text that is no localized label, is left to EnumConverter,
            // which parses enum member names.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
