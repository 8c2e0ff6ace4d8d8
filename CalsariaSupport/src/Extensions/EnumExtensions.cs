/*
 * Finds the enum member's field by its name and returns its DescriptionAttribute text, or the
 * plain member name when the attribute is absent.
 */
using System;
using System.ComponentModel;

namespace Calsaria.Support.Extensions
{
    public static class EnumExtensions
    {

        public static string Description(this Enum enumValue)
        {
            var field = enumValue.GetType().GetField(enumValue.ToString());
            if (field == null)
                return enumValue.ToString();
            var attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
                return ((DescriptionAttribute)attributes[0]).Description;
            return enumValue.ToString();
        }
    }
}
