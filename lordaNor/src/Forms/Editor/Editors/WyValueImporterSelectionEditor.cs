using System.ComponentModel.Design;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The editor for the value importer
    /// </summary>
    /// <seealso cref="lordaNor.Forms.Editor.Editors.WyUserControlEditorBase" />
    internal class WyValueImporterSelectionEditor : WyUserControlEditorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="WyValueImporterSelectionEditor"/> class.
        /// </summary>
        public WyValueImporterSelectionEditor()
          : base(new WyValueImporterSelectionEditorControl())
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
            var selectionControl = control as WyValueImporterSelectionEditorControl;
            var remoteInputElement = value as WyVsdbRemoteInputElement;
            var valueImporter = parent as WyValueImporter;

            if (selectionControl != null && remoteInputElement != null)
            {
                selectionControl.RemoteInputElement = remoteInputElement;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>
        /// The current value
        /// </returns>
        /// <exception cref="System.Exception"></exception>
        public override Result GetValue(Control control)
        {
            var selectionControl = control as WyValueImporterSelectionEditorControl;
            if (selectionControl != null)
            {
                return new Result(selectionControl.RemoteInputElement);
            }
            throw new System.Exception();
        }
    }
}
