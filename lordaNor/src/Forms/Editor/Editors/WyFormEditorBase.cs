/*
 * Base for modal property editors that hand the work to one form given to the constructor.
 * EditValue passes that same form, the object being edited and the current value to the subclass's
 * ShowForm and returns whatever it returns as the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace lordaNor.Forms.Editor.Editors
{
    internal abstract class WyFormEditorBase : UITypeEditor
    {
        private readonly Form _form;
        private IWindowsFormsEditorService _editorService;

        protected abstract object ShowForm(Form form, object parent, object value);

        /// <summary>
        /// Initializes a new instance of the <see cref="WyFormEditorBase"/> class.
        /// </summary>
        /// <param name="form">The assigned form.</param>
        public WyFormEditorBase(Form form)
        {
            _form = form;
        }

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
            // context must not be null, since its Instance is read here.
            return ShowForm(_form, context.Instance, value);
        }
    }
}
