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
