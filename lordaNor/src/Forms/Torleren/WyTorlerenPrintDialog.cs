/*
 * Lets the user edit a TorleRen report's header and see its results before output. The embedded
 * print dock holds the header fields. OK and PDF first have the dock write them back and save
 * them, then set the result, which closes the modal window; Cancel closes it with nothing written.
 * The print flag changes only the OK caption and whether the PDF button shows.
 */
using System;
using System.Windows.Forms;

namespace lordaNor.Forms.Torleren
{
    /// <summary>
    /// asks for the header of a TorleRen report before it is put out and shows the results it holds. For printing it returns OK
    /// to print and Yes for a PDF file, otherwise OK to save the CSV file; Cancel puts out nothing.
    /// </summary>
    internal class WyTorlerenPrintDialog : WyFormBase
    {
        private readonly IWin32Window _owner;
        private WyTorlerenPrintDock printDock;
        private Label lblResults;
        private FlowLayoutPanel panelButtons;
        private Button btnOk;
        private Button btnPdf;
        private Button btnCancel;

        public WyTorlerenPrintDialog(IWin32Window owner, WyTorlerenReportData reportData, bool print)
        {
            _owner = owner;
            // Created before InitializeComponent, which adds it to the form.
            printDock = new WyTorlerenPrintDock(reportData) { Dock = DockStyle.Fill };
            InitializeComponent();
            // the results are known once a measurement file is loaded
            if (reportData.ExpandedDatabasePath != null)
                lblResults.Text = string.Format("{0}: {1}   ({2})\n{3}: {4}   ({5})\n{6}: α {7}, ψ {8}",
                    Resources.Strings.Torleren_Print_Pitch, reportData.Pitch, Resources.Strings.Torleren_Print_PitchInfo,
                    Resources.Strings.Torleren_Print_Roll, reportData.Roll, Resources.Strings.Torleren_Print_RollInfo,
                    Resources.Strings.Torleren_Print_Polar, reportData.Amplitude, reportData.Yaw);
            btnOk.Text = print ? "Print..." : "Save CSV...";
            btnPdf.Visible = print;
        }

        /// <summary>
        /// Hides Form.ShowDialog so the stored owner is passed, and the window centres on that
        /// owner. A call through a Form reference gets the base method and shows without an owner.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return base.ShowDialog(_owner);
        }

        /// <summary>
        /// The header is written back before DialogResult is set, because setting it closes the
        /// modal window at once.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            printDock.SaveToReportData();
            DialogResult = DialogResult.OK;
        }

        private void btnPdf_Click(object sender, EventArgs e)
        {
            printDock.SaveToReportData();
            DialogResult = DialogResult.Yes;
        }

        private void InitializeComponent()
        {
            this.lblResults = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnPdf = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblResults
            // 
            this.lblResults.AutoSize = true;
            this.lblResults.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblResults.Name = "lblResults";
            this.lblResults.Padding = new System.Windows.Forms.Padding(3, 6, 3, 6);
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnPdf);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            // 
            // btnOk
            // 
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 23);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnPdf
            // 
            this.btnPdf.Name = "btnPdf";
            this.btnPdf.Size = new System.Drawing.Size(90, 23);
            this.btnPdf.Text = "PDF...";
            this.btnPdf.UseVisualStyleBackColor = true;
            this.btnPdf.Click += new System.EventHandler(this.btnPdf_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // WyTorlerenPrintDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 370);
            this.Controls.Add(this.printDock);
            this.Controls.Add(this.lblResults);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyTorlerenPrintDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report information";
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
