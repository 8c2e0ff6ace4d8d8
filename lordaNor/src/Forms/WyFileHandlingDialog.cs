/*
 * A modal three-button dialog whose title is the exporter's element name. Each button's click
 * handler stores its choice in _result and closes the form. ShowDialogWithResult returns that
 * field once ShowDialog returns. Escape presses btnAbort, because it is the CancelButton, and
 * Enter presses btnUseCurrentFile, because it is the AcceptButton.
 */
using System;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Resources;

namespace lordaNor.Forms
{
    /// <summary>
    /// asks at the start of a data export what to do with its output file: write to the current
    /// file, choose another one, or abort the start
    /// </summary>
    internal class WyFileHandlingDialog : WyFormBase
    {
        public enum FileHandlingDialogResults
        {
            Abort,
            UseCurrentFile,
            ChangeFile,
        }

        /// <summary>
        /// Only the three click handlers change this value, so any other way of closing the form
        /// leaves Abort.
        /// </summary>
        private FileHandlingDialogResults _result = FileHandlingDialogResults.Abort;

        private Label lblMessage;
        private Button btnUseCurrentFile;
        private Button btnChangeFile;
        private Button btnAbort;

        public WyFileHandlingDialog(WyDataExporter dataExporter)
        {
            InitializeComponent();
            // The element name in the title tells the user which export is asking.
            Text = dataExporter.ElementName;
            lblMessage.Text = Strings.FileHandlingDialog_DeafultMessage;
        }

        /// <summary>
        /// Shows the dialog modally; closing it without a choice aborts.
        /// </summary>
        public FileHandlingDialogResults ShowDialogWithResult()
        {
            // The DialogResult that ShowDialog returns is ignored; the choice is taken from
            // _result instead.
            ShowDialog();
            return _result;
        }

        private void btnUseCurrentFile_Click(object sender, EventArgs e)
        {
            _result = FileHandlingDialogResults.UseCurrentFile;
            Close();
        }

        private void btnChangeFile_Click(object sender, EventArgs e)
        {
            _result = FileHandlingDialogResults.ChangeFile;
            Close();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            _result = FileHandlingDialogResults.Abort;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnUseCurrentFile = new System.Windows.Forms.Button();
            this.btnChangeFile = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(360, 60);
            // 
            // btnUseCurrentFile
            // 
            this.btnUseCurrentFile.Location = new System.Drawing.Point(12, 76);
            this.btnUseCurrentFile.Name = "btnUseCurrentFile";
            this.btnUseCurrentFile.Size = new System.Drawing.Size(115, 23);
            this.btnUseCurrentFile.TabIndex = 0;
            this.btnUseCurrentFile.Text = "Use current file";
            this.btnUseCurrentFile.UseVisualStyleBackColor = true;
            this.btnUseCurrentFile.Click += new System.EventHandler(this.btnUseCurrentFile_Click);
            // 
            // btnChangeFile
            // 
            this.btnChangeFile.Location = new System.Drawing.Point(134, 76);
            this.btnChangeFile.Name = "btnChangeFile";
            this.btnChangeFile.Size = new System.Drawing.Size(115, 23);
            this.btnChangeFile.TabIndex = 1;
            this.btnChangeFile.Text = "Change file...";
            this.btnChangeFile.UseVisualStyleBackColor = true;
            this.btnChangeFile.Click += new System.EventHandler(this.btnChangeFile_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(257, 76);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(115, 23);
            this.btnAbort.TabIndex = 2;
            this.btnAbort.Text = "Abort";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // WyFileHandlingDialog
            // 
            this.AcceptButton = this.btnUseCurrentFile;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnAbort;
            this.ClientSize = new System.Drawing.Size(384, 111);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnUseCurrentFile);
            this.Controls.Add(this.btnChangeFile);
            this.Controls.Add(this.btnAbort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyFileHandlingDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
