/*
 * Shows a custom report's page collection in the property grid as a localized page-count text;
 * only conversion to string is customized, and every other conversion goes to the base
 * TypeConverter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using lordaNor.Resources;

namespace lordaNor.Forms.Editor.TypeConverter
{
  /// <summary>
  /// Shows the pages of a custom report as their count; they are edited with WyCustomPagesListEditor.
  /// </summary>
  class WyCustomPageCollectionTypeConverter : System.ComponentModel.TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(String) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(String))
      {
        // Counts by enumerating, so any IEnumerable works; a null or non-enumerable value counts
        // as 0, and three pages fill the resource format with 3.
        int count = (value as IEnumerable)?.Cast<object>().Count() ?? 0;
        return String.Format(Strings.CustomReport_PageCount, count);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
