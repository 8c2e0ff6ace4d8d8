/*
 * Edits a CSV file path with a save dialog, converting the WyFilePath value to its expanded path
 * string for FilePathEditor and the resulting string back into a WyFilePath.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;

using lordaNor.Resources;


namespace lordaNor.Forms.Editor.Editors
{
	/// <summary>
	/// Provides the value for csv filename elements
	/// </summary>
	class WyCsvSaveFileEditor : FilePathEditor
  {

    /// <summary>
    /// OverwritePrompt is off, so picking an existing file gives no overwrite confirmation.
    /// </summary>
    protected override FileDialog InitializeDialog()
    {
      return new SaveFileDialog()
      {
        OverwritePrompt = false,
        Title = Strings.CsvWriter_SaveFileDialogTitle,
        Filter = Strings.CsvWriter_SaveFileDialogFilter
      };
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // A null value passes null to the base editor; otherwise the expanded path is edited, and
      // the returned string is cast back to WyFilePath.
      return (WyFilePath)(string)base.EditValue(context, provider, value == null ? (object)null : ((WyFilePath)value).ExpandedFilePath);
    }
  }
}
