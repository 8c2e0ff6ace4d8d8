using System;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// Marks a property as shown (and editable) in the editor's property grid; the grid filters
  /// with WyEditableAttribute.Yes, so properties without it are hidden.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  class WyEditableAttribute : Attribute
  {
    public enum VisibilityMode
    {
      NotEditable,
      Normal,
      MasterOfTheKnownUniverse
    }

    public static readonly WyEditableAttribute Yes = new WyEditableAttribute(VisibilityMode.Normal);
    public static readonly WyEditableAttribute No = new WyEditableAttribute(VisibilityMode.NotEditable);
    public static readonly WyEditableAttribute MasterOfTheKnownUniverse = new WyEditableAttribute(VisibilityMode.MasterOfTheKnownUniverse);

    public static readonly WyEditableAttribute Default = No;

    private readonly VisibilityMode _visibility;

    /// <summary>
    /// Gets whether the property is shown in the editor
    /// </summary>
    public virtual VisibilityMode Visibility
    {
      get { return _visibility; }
    }

    /// <summary>
    /// Create a default editable attribute (editable)
    /// </summary>
    public WyEditableAttribute()
      : this(VisibilityMode.Normal)
    {
    }

    /// <summary>
    /// Create an editable attribute
    /// </summary>
    /// <param name="editable">Is editable?</param>
    public WyEditableAttribute(bool editable)
      : this(editable ? VisibilityMode.Normal : VisibilityMode.NotEditable)
    {
    }

    /// <summary>
    /// Create an editable attribute
    /// </summary>
    /// <param name="visibility">Visibility mode</param>
    public WyEditableAttribute(VisibilityMode visibility)
    {
      _visibility = visibility;
    }

    public override bool Match(object obj)
    {
      var otherAttribute = obj as WyEditableAttribute;
      if (otherAttribute == null)
        return false;
      if (Visibility == otherAttribute.Visibility)
        return true;
      if (Visibility == VisibilityMode.MasterOfTheKnownUniverse && otherAttribute.Visibility == VisibilityMode.Normal)
        return true;
      return false;
    }

    public override bool IsDefaultAttribute()
    {
      return Visibility == Default.Visibility;
    }
  }
}
