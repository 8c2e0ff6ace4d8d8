/*
 * Save-file dialog editor for WyFilePath values that never asks before overwriting and filters on
 * the resource's file filter. It converts the WyFilePath to and from the path string the base
 * editor handles.
 */
using System.Windows.Forms;
using lordaNor.Resources;

namespace lordaNor.Forms.Editor.Editors
{
  class WyVsdbSaveFileEditor : FilePathEditor
  {
    protected override FileDialog InitializeDialog()
    {
      return new SaveFileDialog
      {
        OverwritePrompt = false,
        Filter          = Strings.FileDialog_Filter_Vsdb,
      };
    }

    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,
      System.IServiceProvider provider, object value)
    {
      // The expanded path string goes to the base editor, and the returned string is converted
      // back to WyFilePath; a null value is passed on as null.
      return (WyFilePath)(string)base.EditValue(context, provider, value == null ? null : ((WyFilePath)value).ExpandedFilePath);
    }
  }
}
