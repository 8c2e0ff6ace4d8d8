/*
 * Drop-down editor for DateTime properties that loads the value into a WyDateTimeEditorControl and
 * reads it back, always reporting the result as changed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor.Editors
{
  class WyDateTimeEditor : WyUserControlEditorBase
  {
    public WyDateTimeEditor() : base(new WyDateTimeEditorControl()) { }

    public override void SetValue(Control control, object value, object parent)
    {
      (control as WyDateTimeEditorControl).DateTime = (DateTime)value;
    }
    public override Result GetValue(Control control)
    {
      return new Result((control as WyDateTimeEditorControl).DateTime);
    }
  }
}
