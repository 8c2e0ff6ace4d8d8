/*
 * Modal editor for a report's custom pages. It opens a WyCustomPagesEditor on the WyCustomReport
 * that owns the property rather than on the property value. After the dialog closes, the owning
 * element is flagged as changed and the original value is returned unchanged, so all edits happen
 * on the report object itself. The editor service is fetched from the provider on each edit, and
 * nothing happens without one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements.Printing;

namespace lordaNor.Forms.Editor.Editors
{
  class WyCustomPagesListEditor : System.Drawing.Design.UITypeEditor
  {
    #region fields
    IWindowsFormsEditorService _editorService;
    #endregion

    #region overrides

    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (provider != null)
      {
        _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      }

      if(_editorService != null)
      {
        // The property's owner must be a WyCustomReport; any other owner makes this cast throw.
        WyCustomReport customReport = (WyCustomReport)context.Instance;

        using (var customPagesVorm = new WyCustomPagesEditor(customReport))
        {
          _editorService.ShowDialog(customPagesVorm);
        }
        // Reported as changed however the dialog was closed.
        EditorWindow.NotifiyProgramChanged(context.Instance as IWyDynamElement);
      }
      return value;
    }
    #endregion
  }
}
