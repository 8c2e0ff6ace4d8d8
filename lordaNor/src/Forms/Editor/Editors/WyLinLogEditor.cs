/*
 * Drop-down editor that switches a bool between logarithmic (true) and linear (false). It fills
 * the list with two Wrapper items whose ToString gives localized text, marks the one equal to the
 * current Value, and returns the chosen bool. The nested TypeConverter shows the same localized
 * text for the bool in the grid. Both paths use ConvertToString, so list entries and the grid cell
 * always read alike.
 */
using System;
using System.Windows.Forms;
using lordaNor.Resources;

namespace lordaNor.Forms.Editor.Editors
{
  class WyLinLogEditor : WyListBoxEditorBase
  {


    protected override void Fill(ListBox listBox)
    {
      listBox.Items.Add(new Wrapper(true)); //Logarithmic
      listBox.Items.Add(new Wrapper(false)); //Linear
    }

    protected override bool IsSelected(object o)
    {
      // Value must be a bool; the cast throws otherwise.
      return (o as Wrapper).Value == (bool)Value;
    }

    protected override object GetValue(object o)
    {
      return (o as Wrapper).Value;
    }

    #region TypeConverter

    /// <summary>
    /// Presents the bool as localized "logarithmic" or "linear" text for display in the grid.
    /// </summary>
    public class TypeConverter : System.ComponentModel.TypeConverter
    {
      public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
      {
        if (sourceType == typeof(string))
        {
          return true;
        }
        return base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
        string text = value as string;
        if (text != null)
        {
          if (text == ConvertToString(true))
          {
            return true;
          }
          if (text == ConvertToString(false))
          {
            return false;
          }
        }
        return base.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == typeof(string))
        {
          return ConvertToString((bool)value);
        }
        else if (destinationType == typeof(string[]))
        {
          // A string[] target yields null rather than going to the base conversion.
          return null;
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }

      public static string ConvertToString(bool value)
      {
        return value ? EditorAttributes.LinLog_Logarithmic : EditorAttributes.LinLog_Linear;
      }
    }
    #endregion

    #region Wrapper
    /// <summary>
    /// Holds the bool so the list box can show localized text through ToString while GetValue still
    /// returns the bool.
    /// </summary>
    private class Wrapper
    {
      public bool Value { get; set; }

      public Wrapper(bool value)
      {
        Value = value;
      }

      public override string ToString()
      {
        return TypeConverter.ConvertToString(Value);
      }
    }
    #endregion
  }
}
