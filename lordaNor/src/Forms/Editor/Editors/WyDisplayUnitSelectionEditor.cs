/*
 * Drop-down list for choosing an angle format preset. The first entry is a placeholder meaning
 * "use the default", followed by each preset in WyAngleFormat.AngleFormatPresets. Choosing the
 * placeholder yields null, and any other entry yields the preset object itself.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using lordaNor.Elements;
using lordaNor.Resources;
using lordaNor.Forms.Editor.Attributes;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Net.Configuration;


namespace lordaNor.Forms.Editor.Editors
{
  class WyDisplayUnitSelectionEditor : WyListBoxEditorBase
  {

    /// <summary>
    /// One placeholder is shared by every use; Fill sets its Type to the edited object's type
    /// before each drop-down, so its label names the level the default comes from.
    /// </summary>
    private static readonly DefaultPresetPlaceholder _defaultPreset = new DefaultPresetPlaceholder();

    private class DefaultPresetPlaceholder
    {
      public Type Type { get; set; }
      public override string ToString()
      {
        // Dynam elements fall back to the program's format, a WyProgram falls back to the
        // project's format, and any other type gets the generic default label.
        if (typeof(IWyDynamElement).IsAssignableFrom(Type))
        {
          return EditorAttributes.AngleFormat_ProgramDefault;
        }
        else if (Type == typeof(WyProgram))
        {
          return EditorAttributes.AngleFormat_ProjectDefault;
        }
        else
          return EditorAttributes.AngleFormat_Default;
      }
    }

    protected override void Fill(ListBox listBox)
    {
      _defaultPreset.Type = Context.Instance.GetType();
      listBox.Items.Add(_defaultPreset);
      foreach (WyDynamAngleFormatPreset preset in WyAngleFormat.AngleFormatPresets)
      {
        listBox.Items.Add(preset);
      }
    }

    protected override bool IsSelected(object o)
    {
      IWyAngleFormatProvider afo = Context.Instance as IWyAngleFormatProvider;
      // The edited object must implement IWyAngleFormatProvider; the placeholder is preselected
      // when it uses the default, and otherwise the preset whose reference equals its
      // AngleFormatPreset.
      if (o == _defaultPreset && afo.UsesDefaultAngleFormat)
        return true;
      else if (afo.AngleFormatPreset == o)
        return true;
      else
        return false;
    }

    protected override object GetValue(object o)
    {
      // Null is the value that stands for "use the default" in the returned property value.
      if(o == _defaultPreset)
      {
        return null;
      }
      else
      {
        return o;
      }
    }
  }
}
