using System;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// Position of a property in the editor's property grid (see WyPropertySorter).
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  class WyPropertyOrderAttribute : Attribute
  {
    public int Order { get; private set; }

    public WyPropertyOrderAttribute(int order)
    {
      Order = order;
    }
  }
}
