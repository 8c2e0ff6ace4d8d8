/*
 * Open-file editor for a database path, showing *.vsdb files and converting the WyFilePath value
 * to its expanded string and back around FilePathEditor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace lordaNor.Forms.Editor.Editors
{
  class WyVsdbOpenFileEditor : FilePathEditor
  {
    protected override FileDialog InitializeDialog()
    {
      return new OpenFileDialog()
      {
        Filter = "lordaNor database file|*.vsdb"
      };
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // A null value passes null to the base editor; otherwise the expanded path is edited and the
      // result cast back to WyFilePath.
      return (WyFilePath)(string)base.EditValue(context, provider, value != null ? ((WyFilePath)value).ExpandedFilePath : null);
    }
  }
}
