using System;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// Marks a public method that the property grid offers as a command (see DesignerVerbSite).
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
  class WyExecutableAttribute : Attribute
  {
    public static readonly WyExecutableAttribute Yes = new WyExecutableAttribute(true);
    public static readonly WyExecutableAttribute No = new WyExecutableAttribute(false);

    /// <summary>
    /// Properties carry no WyExecutable attribute, so a grid asking for executable methods as
    /// well keeps showing its properties.
    /// </summary>
    public static readonly WyExecutableAttribute Default = Yes;

    public bool IsExecutable { get; private set; }

    public WyExecutableAttribute()
      : this(true)
    {
    }

    public WyExecutableAttribute(bool executable)
    {
      IsExecutable = executable;
    }

    public override bool Match(object obj)
    {
      var otherAttribute = obj as WyExecutableAttribute;
      return otherAttribute != null && otherAttribute.IsExecutable == IsExecutable;
    }

    public override bool IsDefaultAttribute()
    {
      return IsExecutable == Default.IsExecutable;
    }
  }
}
