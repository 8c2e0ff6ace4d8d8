/*
 * Supplies the attributes and the enum helper that the property-grid editors and the grid itself
 * read. The item editors read the ListType from a property's ListTypeAttribute to choose which
 * elements to offer. WyCategoryAttribute resolves its category text from the EditorAttributes
 * resources once, when it is constructed. WyChartEditableAttribute carries a visibility mode with
 * a one-way matching rule. EnumDisplayNameHelper wraps an enum value so that list and grid text
 * comes from the EnumDisplayNameAttribute on the value's field.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Text;


using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;

namespace lordaNor.Forms.Editor.Attributes
{
  /// <summary>
  /// The item editors look this up with PropertyDescriptor.Attributes[typeof(ListTypeAttribute)]
  /// and switch on ListType to build their candidate lists.
  /// </summary>
  class ListTypeAttribute : Attribute
  {
    public ListType ListType { get; private set; }


    public ListTypeAttribute(ListType listType)
    {
      ListType = listType;
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  class WyCategoryAttribute : CategoryAttribute
  {
    private String _categoryName;

    public string CategoryName
    {
      get
      {
        // ResourceManager.GetString returns null when the key has no entry, so a missing key shows
        // this text instead of failing.
        return _categoryName ?? "Category missing";
      }
    }

    public WyCategoryAttribute(string resourceKey)
    {
      _categoryName = EditorAttributes.ResourceManager.GetString(resourceKey);
    }

    public WyCategoryAttribute(string resourceKey, params object[] parameters)
    {
      // The resource text is used as a composite format string, so its {0}, {1} and further
      // placeholders take the parameters in order.
      _categoryName = String.Format(EditorAttributes.ResourceManager.GetString(resourceKey), parameters);
    }

    public override bool Match(object obj)
    {
      WyCategoryAttribute att = obj as WyCategoryAttribute;
      // Matching compares resolved names rather than keys, so two different keys whose texts are
      // equal count as the same category.
      return att != null && CategoryName.Equals(att.CategoryName);
    }
    /// <summary>
    /// The name is already localized from the resources, so the grid is given it as is, whatever
    /// value it passes in.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      return CategoryName;
    }
  }

  [AttributeUsage(AttributeTargets.Property)]
  internal class WyChartEditableAttribute : Attribute
  {
    public enum VisibilityMode
    {
      NotEditable,
      Normal,
      MasterOfTheKnownUniverse
    }

    public static readonly WyChartEditableAttribute Yes = new WyChartEditableAttribute(VisibilityMode.Normal);
    public static readonly WyChartEditableAttribute No = new WyChartEditableAttribute(VisibilityMode.NotEditable);
    public static readonly WyChartEditableAttribute MasterOfTheKnownUniverse = new WyChartEditableAttribute(VisibilityMode.MasterOfTheKnownUniverse);

    /// <summary>
    /// AttributeCollection falls back to a public static field named Default when a property lacks
    /// this attribute, so unmarked properties count as NotEditable.
    /// </summary>
    public static readonly WyChartEditableAttribute Default = No;

    /// <summary>
    /// Gets whether the pin element is editable when a chart with a pin element series is selected
    /// </summary>
    public VisibilityMode Visibility { get; private set; }

    /// <summary>
    /// Create a default chart editable attribute (editable)
    /// </summary>
    public WyChartEditableAttribute()
      : this(VisibilityMode.Normal)
    {
    }

    /// <summary>
    /// Create a chart editable attribute
    /// </summary>
    /// <param name="editable">Is editable?</param>
    public WyChartEditableAttribute(bool editable)
    {
      Visibility = editable ? VisibilityMode.Normal : VisibilityMode.NotEditable;
    }

    /// <summary>
    /// Create a chart editable attribute
    /// </summary>
    /// <param name="visibility">Visibility mode</param>
    public WyChartEditableAttribute(VisibilityMode visibility)
    {
      Visibility = visibility;
    }

    /// <summary>
    /// Matching is one-way: a MasterOfTheKnownUniverse attribute matches a Normal one, but a Normal
    /// attribute does not match a MasterOfTheKnownUniverse one, and NotEditable matches only
    /// NotEditable.
    /// </summary>
    public override bool Match(object obj)
    {
      var otherAttribute = obj as WyChartEditableAttribute;
      if (otherAttribute == null)
        return false;
      if (Visibility == otherAttribute.Visibility)
        return true;
      if (Visibility == VisibilityMode.MasterOfTheKnownUniverse && otherAttribute.Visibility == VisibilityMode.Normal)
        return true;
      return false;
    }
  }

  class EnumDisplayNameHelper<T>
  {
    private T _enumValue;
    public T EnumValue
    {
      get { return _enumValue; }
    }

    public EnumDisplayNameHelper(T enumValue)
    {
      this._enumValue = enumValue;
    }

    public override string ToString()
    {
      // The enum field is found by the name that ToString gives the value, and the attribute on
      // that field supplies the display text.
      EnumDisplayNameAttribute attribute = Attribute.GetCustomAttribute(
        this._enumValue.GetType().GetField(this._enumValue.ToString()),
        typeof(EnumDisplayNameAttribute)) as EnumDisplayNameAttribute;

      if (attribute != null)
      {
        return attribute.DisplayName;
      }

      // A value whose field lacks the attribute still shows, with a marker appended, e.g. "Degrees
      // EnumDisplayNameAttribute missing".
      return _enumValue.ToString() + " EnumDisplayNameAttribute missing";
    }

    /// <summary>
    /// Together the two implicit conversions let the helper go into list boxes and be read back as
    /// T without explicit casts.
    /// </summary>
    public static implicit operator T(EnumDisplayNameHelper<T> helper)
    {
      return helper._enumValue;
    }

    public static implicit operator EnumDisplayNameHelper<T>(T e)
    {
      return new EnumDisplayNameHelper<T>(e);
    }


  }

  /// <summary>
  /// AttributeTargets.All lets it sit on enum fields, which is where EnumDisplayNameHelper looks
  /// for it.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  class EnumDisplayNameAttribute : WyDisplayNameAttribute
  {
    public EnumDisplayNameAttribute(string resourceKey)
      : base(resourceKey)
    {
    }
  }
}
