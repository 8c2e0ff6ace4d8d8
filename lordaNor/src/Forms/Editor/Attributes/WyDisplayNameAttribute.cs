using System;
using System.ComponentModel;

using lordaNor.Resources;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// Display name looked up in EditorAttributes by its resource key.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Event)]
  class WyDisplayNameAttribute : DisplayNameAttribute
  {
    public WyDisplayNameAttribute(string resourceKey)
      : base(EditorAttributes.ResourceManager.GetString(resourceKey) ?? resourceKey)
    {
    }
  }
}
