using System;
using System.ComponentModel;
using System.Globalization;

using lordaNor.Elements;

namespace lordaNor.Forms.Editor.TypeConverter
{
  /// <summary>
  /// Shows a selected element (e.g. an input element) by its name; it is chosen with WyDynamItemEditor.
  /// </summary>
  class WyDynamItemEditorTypeConverter : System.ComponentModel.TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(String) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(String))
      {
        return (value as IWyDynamElement)?.ElementName ?? String.Empty;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
