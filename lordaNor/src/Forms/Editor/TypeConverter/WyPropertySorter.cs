using System;
using System.ComponentModel;
using System.Linq;

using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Forms.Editor.TypeConverter
{
  /// <summary>
  /// Lists the properties of an element in the order of their WyPropertyOrder attributes
  /// (properties without it come last), equal orders by name.
  /// </summary>
  class WyPropertySorter : ExpandableObjectConverter
  {
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
      string[] sortedNames = properties.Cast<PropertyDescriptor>()
        .OrderBy(property => (property.Attributes[typeof(WyPropertyOrderAttribute)] as WyPropertyOrderAttribute)?.Order ?? int.MaxValue)
        .ThenBy(property => property.Name, StringComparer.Ordinal)
        .Select(property => property.Name)
        .ToArray();
      return properties.Sort(sortedNames);
    }
  }
}
