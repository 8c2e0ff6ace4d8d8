/*
 * Holds the first wizard page's choices and hands control to the wizard. Its step count, limited
 * to 2 to 36 with a default of 4, is pushed into the master datum control whenever it changes.
 * Page 2 reads both choices through the public properties when the wizard builds it.
 */
using System;
using System.Windows.Forms;
using lordaNor.Controls;

namespace lordaNor.Forms.Torleren
{
    /// <summary>
    /// first page of the TorleRen wizard: how many steps make one turn, and whether one 2D sensor
    /// replaces the two 1D sensors
    /// </summary>
    internal class WyTorlerenWizardPage1 : UserControl
    {
        private readonly WyTorlerenWizard _wizard;

        private Label lblNumberOfSteps;
        private NumericUpDown nudNumberOfSteps;
        private WyMasterDatum masterDatum;
        private CheckBox chkUse2DSensor;
        private Panel panelButtons;
        private Button btnNext;
        private Button btnCancel;

        /// <summary>
        /// number of measuring positions in one turn; 2 means the positions 0° and 90°
        /// </summary>
        public int NumberOfSteps => (int)nudNumberOfSteps.Value;

        public bool Use2DSensor => chkUse2DSensor.Checked;

        public WyTorlerenWizardPage1(WyTorlerenWizard wizard)
        {
            _wizard = wizard;
            InitializeComponent();
            // The designer sets the default value before it attaches ValueChanged, so the first
            // sync has to happen here.
            masterDatum.NumberOfSteps = NumberOfSteps;
        }

        private void nudNumberOfSteps_ValueChanged(object sender, EventArgs e)
        {
            masterDatum.NumberOfSteps = NumberOfSteps;
        }

        /// <summary>
        /// Page 2 is rebuilt on every Next, so a changed sensor choice takes effect.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            _wizard.SetupPage2();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _wizard.DialogResult = DialogResult.Cancel;
            _wizard.Close();
        }

        private void InitializeComponent()
        {
            this.lblNumberOfSteps = new System.Windows.Forms.Label();
            this.nudNumberOfSteps = new System.Windows.Forms.NumericUpDown();
            this.masterDatum = new lordaNor.Controls.WyMasterDatum();
            this.chkUse2DSensor = new System.Windows.Forms.CheckBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfSteps)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblNumberOfSteps
            // 
            this.lblNumberOfSteps.AutoSize = true;
            this.lblNumberOfSteps.Location = new System.Drawing.Point(12, 14);
            this.lblNumberOfSteps.Name = "lblNumberOfSteps";
            this.lblNumberOfSteps.Text = "Number of steps per turn:";
            // 
            // nudNumberOfSteps
            // 
            this.nudNumberOfSteps.Location = new System.Drawing.Point(180, 12);
            this.nudNumberOfSteps.Maximum = new decimal(new int[] { 36, 0, 0, 0 });
            this.nudNumberOfSteps.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudNumberOfSteps.Name = "nudNumberOfSteps";
            this.nudNumberOfSteps.Size = new System.Drawing.Size(60, 20);
            this.nudNumberOfSteps.TabIndex = 0;
            this.nudNumberOfSteps.Value = new decimal(new int[] { 4, 0, 0, 0 });
            this.nudNumberOfSteps.ValueChanged += new System.EventHandler(this.nudNumberOfSteps_ValueChanged);
            // 
            // chkUse2DSensor
            // 
            this.chkUse2DSensor.AutoSize = true;
            this.chkUse2DSensor.Location = new System.Drawing.Point(15, 44);
            this.chkUse2DSensor.Name = "chkUse2DSensor";
            this.chkUse2DSensor.TabIndex = 1;
            this.chkUse2DSensor.Text = "Use 2D sensors";
            this.chkUse2DSensor.UseVisualStyleBackColor = true;
            // 
            // masterDatum
            // 
            this.masterDatum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.masterDatum.Location = new System.Drawing.Point(12, 76);
            this.masterDatum.Name = "masterDatum";
            this.masterDatum.Size = new System.Drawing.Size(616, 430);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnNext);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(640, 40);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(472, 8);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(553, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // WyTorlerenWizardPage1
            // 
            this.Controls.Add(this.masterDatum);
            this.Controls.Add(this.chkUse2DSensor);
            this.Controls.Add(this.nudNumberOfSteps);
            this.Controls.Add(this.lblNumberOfSteps);
            this.Controls.Add(this.panelButtons);
            this.Name = "WyTorlerenWizardPage1";
            this.Size = new System.Drawing.Size(640, 560);
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfSteps)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
