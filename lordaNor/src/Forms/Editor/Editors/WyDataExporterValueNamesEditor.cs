/*
 * Connects the export value-names editor control to the editor base class. SetValue passes the
 * value-names object to the control, and GetValue wraps whatever the control returns in a Result
 * for the base class.
 */
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Forms.Editor.Editors
{
    internal class WyDataExporterValueNamesEditor : WyUserControlEditorBase
    {
        public WyDataExporterValueNamesEditor() : base(new WyDataExporterValueNamesEditorControl())
        {
        }

        /// <summary>
        /// The value is cast with as, so a value of another type reaches the control as null.
        /// </summary>
        public override void SetValue(Control control, object value, object parent)
        {
            var wyDataExporterValueNamesEditorControl = control as WyDataExporterValueNamesEditorControl;
            var header = value as WyDataExporterValueNames;

            wyDataExporterValueNamesEditorControl.DataExporterValueNames = header;
        }

        public override Result GetValue(Control control)
        {
            var wyDataExporterValueNamesEditorControl = control as WyDataExporterValueNamesEditorControl;
            return new Result(wyDataExporterValueNamesEditorControl.DataExporterValueNames);
        }
    }
}
