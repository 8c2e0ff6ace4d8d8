using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The Editor for DataExporterFilePath
    /// </summary>
    /// <seealso cref="System.Drawing.Design.UITypeEditor" />
    public abstract class FilePathEditor : UITypeEditor
    {
        private readonly FileDialog _fileDialog;

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <returns>Returns the FileDialog to use</returns>
        protected abstract FileDialog InitializeDialog();

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePathEditor"/> class.
        /// </summary>
        public FilePathEditor()
        {
            _fileDialog = InitializeDialog();
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            var filePathString = (string)value;
            var fileName = Path.GetFileName(filePathString);
            var directoryName = Path.GetDirectoryName(filePathString);
            _fileDialog.FileName = fileName;
            _fileDialog.InitialDirectory = directoryName;

            if (_fileDialog.ShowDialog() == DialogResult.OK)
            {
                return _fileDialog.FileName;
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
