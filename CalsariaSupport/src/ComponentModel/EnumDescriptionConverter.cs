/*
 * Type converter that renders an enum value as a string by calling the Description extension on
 * it, and reports string as the only type it converts to.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using Calsaria.Support.Extensions;

namespace Calsaria.Support.ComponentModel
{
    class EnumDescriptionConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {

                // A value that is not an Enum fails this cast with InvalidCastException.
                return ((Enum)value).Description();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
