/*
 * A user control that edits the operator name, object name and comment of an export header.
 * Setting DataExporterHeader stores a new header built from the value and fills the three text
 * boxes. Reading it writes the text boxes back into that stored header and returns it. Ok and
 * Cancel record whether the user confirmed and close the hosting form when there is one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Forms.Editor.Editors
{
    internal partial class WyDataExporterHeaderEditorControl : UserControl
    {
        #region Fields

        private WyDataExporterHeader _dataExporterHeader;
        private bool _showCloseButton;

        #endregion

        #region Properties

        /// <summary>
        /// A header must be set before this is read, because the getter writes into the stored
        /// instance.
        /// </summary>
        public WyDataExporterHeader DataExporterHeader
        {
            get
            {
                _dataExporterHeader.NameOfOperator = textBoxOperator.Text;
                _dataExporterHeader.NameOfObject = textBoxObject.Text;
                _dataExporterHeader.Comment = textBoxComment.Text;

                return _dataExporterHeader;
            }
            set
            {
                _dataExporterHeader = new WyDataExporterHeader(value);

                textBoxOperator.Text = _dataExporterHeader.NameOfOperator;
                textBoxObject.Text = _dataExporterHeader.NameOfObject;
                textBoxComment.Text = _dataExporterHeader.Comment;
            }
        }

        /// <summary>
        /// True only after Ok was clicked; stays false after Cancel or when neither was clicked.
        /// </summary>
        public bool Ok => _ok;

        #endregion

        #region Constructor
        private bool _ok = false;

        /// <summary>
        /// The flag decides in OnLoad whether Ok is visible; the handlers are attached after
        /// InitializeComponent because the buttons exist only from then on.
        /// </summary>
        public WyDataExporterHeaderEditorControl(bool showCloseButton)
        {
            _showCloseButton = showCloseButton; 
            InitializeComponent();

            this.btnOk.Click += ButtonClickHandler;
            this.btnCancel.Click += ButtonClickHandler;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only Ok is hidden; Cancel stays visible either way.
            this.btnOk.Visible = _showCloseButton;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Both buttons share this handler: it sets the result flag and closes the parent form, and
        /// does nothing more when the control sits on no form.
        /// </summary>
        private void ButtonClickHandler(object sender, EventArgs e)
        {
            if (sender == this.btnOk)
            {
                _ok = true;

                if (this.ParentForm != null)
                {
                    this.ParentForm.Close();
                }
            }

            if (sender == this.btnCancel)
            {
                _ok = false;

                if (this.ParentForm != null)
                {
                    this.ParentForm.Close();
                }
            }
        }

        #endregion
    }
}
