/*
 * Lets the property grid edit a WyDataExporterFilePath through one
 * WyDataExporterFilePathEditorControl created in the constructor and handed to the base editor.
 * SetValue loads the path into that control together with the file format type of the owning
 * WyDataExporter, and GetValue wraps the control's current path in a Result. Either method logs an
 * error through WyDal when its arguments are not of the expected types.
 */
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.WyBus;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The Editor for DataExporterFilePath
    /// </summary>
    /// <seealso cref="lordaNor.Forms.Editor.Editors.WyUserControlEditorBase" />
    internal class WyDataExporterFilePathEditor : WyUserControlEditorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="WyDataExporterFilePathEditor" /> class.
        /// </summary>
        public WyDataExporterFilePathEditor()
          : base(new WyDataExporterFilePathEditorControl())
        {
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="value">The value.</param>
        /// <param name="parent">The parent.</param>
        public override void SetValue(Control control, object value, object parent)
        {
            var wyDataExporterFilePathEditorControl = control as WyDataExporterFilePathEditorControl;
            var wyDataExporterFilePath = value as WyDataExporterFilePath;
            var wyDataExporter = parent as WyDataExporter;

            // All three casts must succeed; otherwise the control keeps whatever it showed before
            // and only the log entry records the call.
            if (wyDataExporterFilePathEditorControl != null && wyDataExporterFilePath != null && wyDataExporter != null)
            {
                // The format type is read from the parent exporter, not from the path object.
                wyDataExporterFilePathEditorControl.FileFormatType = wyDataExporter.DataExporterFileFormatType;
                wyDataExporterFilePathEditorControl.DataExporterFilePath = wyDataExporterFilePath;
            }
            else
            {
                WyDal.LogError("WyDataExporterFilePathEditor", "SetValue has null: {0} | {1} | {2}", wyDataExporterFilePathEditorControl, wyDataExporterFilePath, wyDataExporter);
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public override Result GetValue(Control control)
        {
            var wyDataExporterFilePathEditorControl = control as WyDataExporterFilePathEditorControl;

            if (wyDataExporterFilePathEditorControl != null)
            {
                return new Result(wyDataExporterFilePathEditorControl.DataExporterFilePath);
            }
            else
            {
                // A control of another type yields Result(null) after logging, rather than
                // throwing.
                WyDal.LogError("WyDataExporterFilePathEditor", "GetValue has null: {0}", wyDataExporterFilePathEditorControl);
                return new Result(null);
            }
        }
    }
}
