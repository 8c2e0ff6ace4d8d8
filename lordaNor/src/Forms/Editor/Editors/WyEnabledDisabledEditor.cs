/*
 * Two-entry drop-down for an enabled flag, showing the localized enabled and disabled words. It
 * edits a plain Boolean, or the IsEnabled flag of a WyActiveInactiveTime or WyStartStopTime value.
 * The nested TypeConverter maps between Boolean and those words for the grid's text cell, and
 * Wrapper items carry the Boolean into the list box and show the same words.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

using lordaNor.Elements;
using lordaNor.Forms.Editor.Attributes;

using lordaNor.Resources;
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Forms.Editor.Editors
{
	internal class WyEnabledDisabledEditor : WyListBoxEditorBase
	{
    public class TypeConverter : System.ComponentModel.TypeConverter
    {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        if (sourceType == typeof(String))
        {
          return true;
        }
        
        return base.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof(String))
        {
          return true;
        }
        else if (destinationType == typeof(String[]))
        {
          return true;
        }

        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
        if (value is String)
        {
          // Only text equal to Generic_Enabled, ignoring case, yields true; any other string,
          // including empty text, yields false.
          return (value as string).Equals(Strings.Generic_Enabled, StringComparison.InvariantCultureIgnoreCase);
        }

        return base.ConvertFrom(context, culture, value);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == typeof(String))
        {
          // The value must be a Boolean here, because the cast throws for any other type.
          return ConvertToString((Boolean)value);
        }
        if (destinationType == typeof(String[]))
        {
          return null;
        }
        
        return base.ConvertTo(context, culture, value, destinationType);
      }

      public static String ConvertToString(Boolean value)
      {
        return value ? Strings.Generic_Enabled : Strings.Generic_Disabled;
      }
    }

    private class Wrapper
    {
      public Boolean Value { get; set; }

      public Wrapper(Boolean value)
      {
        Value = value;
      }

      public override string ToString()
      {
        return WyEnabledDisabledEditor.TypeConverter.ConvertToString(Value);
      }
    }

    /// <summary>
    /// The two casts below tell the wrapped value types apart; both are null when Value is a plain
    /// Boolean.
    /// </summary>
    private WyActiveInactiveTime ValueAsActiveInactive
    {
      get
      {
        return Value as WyActiveInactiveTime;
      }
    }

    private WyStartStopTime ValueAsStartStop
    {
      get
      {
        return Value as WyStartStopTime;
      }
    }

    protected override void Fill(ListBox listBox)
    {
      listBox.Items.Add(new Wrapper(true));
      listBox.Items.Add(new Wrapper(false));
    }

    protected override bool IsSelected(object o)
    {
      var wrapper = o as Wrapper;
      // Active/inactive values are checked first, then start/stop values; only otherwise must
      // Value be a Boolean, or the unboxing throws.
      if (ValueAsActiveInactive != null)
      {
        return wrapper.Value == ValueAsActiveInactive.IsEnabled;
      }
      else if (ValueAsStartStop != null)
      {
        return wrapper.Value == ValueAsStartStop.IsEnabled;
      }
      return wrapper.Value == (bool)this.Value;
    }

    protected override object GetValue(object o)
    {
      var wrapper = o as Wrapper;
      if (ValueAsActiveInactive != null)
      {
        // The existing object is changed in place and the same reference is returned, so the grid
        // gets back the instance it handed in.
        ValueAsActiveInactive.IsEnabled = wrapper.Value;
        return ValueAsActiveInactive;
      }
      else if (ValueAsStartStop != null)
      {
        ValueAsStartStop.IsEnabled = wrapper.Value;
        return ValueAsStartStop;
      }

      // A plain Boolean property gets the Boolean itself.
      return wrapper.Value;
    }
  }
}
