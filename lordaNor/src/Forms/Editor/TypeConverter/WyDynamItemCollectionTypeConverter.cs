using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using lordaNor.Elements;

namespace lordaNor.Forms.Editor.TypeConverter
{
  /// <summary>
  /// Shows a list of elements (e.g. the input elements of a sampler) as their names; the list is
  /// edited with WyDynamItemCollectionEditor.
  /// </summary>
  class WyDynamItemCollectionTypeConverter : System.ComponentModel.TypeConverter
  {
    // Mono's grid hands the shown names back after a drop-down edit: they stand for the list as it is
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return (sourceType == typeof(String) && context?.PropertyDescriptor != null) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is String && context?.PropertyDescriptor != null)
        return context.PropertyDescriptor.GetValue(context.Instance);
      return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(String) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(String))
      {
        var elements = value as IEnumerable;
        return elements == null
          ? String.Empty
          : String.Join(", ", elements.OfType<IWyDynamElement>().Select(element => element.ElementName));
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
