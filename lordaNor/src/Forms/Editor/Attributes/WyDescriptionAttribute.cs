using System;
using System.ComponentModel;

using lordaNor.Resources;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// Description looked up in EditorAttributes by its resource key.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  class WyDescriptionAttribute : DescriptionAttribute
  {
    public WyDescriptionAttribute(string resourceKey)
      : base(EditorAttributes.ResourceManager.GetString(resourceKey) ?? resourceKey)
    {
    }
  }
}
