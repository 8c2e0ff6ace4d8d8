/*
 * Connects the export header editor control to the editor base class. SetValue hands the header to
 * the control, and GetValue wraps the control's edited header in a Result.
 */
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Forms.Editor.Editors
{
    internal class WyDataExporterHeaderEditor : WyUserControlEditorBase
    {
        /// <summary>
        /// Passing false keeps the control's Ok button hidden when it loads.
        /// </summary>
        public WyDataExporterHeaderEditor() : base(new WyDataExporterHeaderEditorControl(false))
        {
        }

        public override void SetValue(Control control, object value, object parent)
        {
            var wyDataExporterHeaderEditorControl = control as WyDataExporterHeaderEditorControl;
            var header = value as WyDataExporterHeader;

            // The control keeps its own new header instance built from this value.
            wyDataExporterHeaderEditorControl.DataExporterHeader = header;
        }

        public override Result GetValue(Control control)
        {
            var wyDataExporterHeaderEditorControl = control as WyDataExporterHeaderEditorControl;
            return new Result(wyDataExporterHeaderEditorControl.DataExporterHeader);
        }
    }
}
