/*
 * Opens a modal dialog for a WyCustomPage from the property grid, then reports the change to the
 * editor window. The page comes from the value, or from the edited object when the value is not a
 * page, and EditValue always returns the incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements.Printing;

namespace lordaNor.Forms.Editor.Editors
{
    internal class WyCustomPageEditor : UITypeEditor
    {
        private IWindowsFormsEditorService _editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                _editorService = provider.GetService
                  (typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            }

            // Without a provider or editor service no dialog is shown.
            if (_editorService != null)
            {
                WyCustomPage Page;
                if (value is WyCustomPage)
                {
                    Page = (WyCustomPage)value;
                }
                else
                {
                    // When the value is not a WyCustomPage, the edited object itself must be one,
                    // or this cast throws InvalidCastException.
                    Page = (WyCustomPage)context.Instance;
                }
                using (var dialog = new WyCustomPageEditorDialog(Page))
                {
                    _editorService.ShowDialog(dialog);
                }
                // Runs after the dialog has closed and been disposed; an edited object that is not
                // an IWyDynamElement is passed as null.
                EditorWindow.NotifiyProgramChanged(context.Instance as IWyDynamElement);
            }

            return value;
        }
    }
}
