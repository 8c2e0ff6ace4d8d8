/*
 * Lets the property grid show and edit a WyFilePath as plain text. Typed strings become new
 * WyFilePath objects, and stored paths are shown through CompactFilePath; other types go to the
 * base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace lordaNor.Forms.Editor.TypeConverter
{
  /// <summary>
  /// Shows a WyFilePath in its compact form (with tags such as [ProjectDir]) and makes one from a
  /// typed path.
  /// </summary>
  class WyFilePathConverter : System.ComponentModel.TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(String) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is String path)
      {
        // Each edit builds a new WyFilePath from the typed text instead of changing the existing
        // object; how tags in the text are read is up to that constructor.
        return new WyFilePath(path);
      }

      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(String))
      {
        // A null or non-WyFilePath value shows as an empty string rather than reaching the base
        // conversion.
        return (value as WyFilePath)?.CompactFilePath ?? String.Empty;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
