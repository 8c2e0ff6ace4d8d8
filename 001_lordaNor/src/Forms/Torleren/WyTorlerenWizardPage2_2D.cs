using System;
using System.IO;
using System.Windows.Forms;

namespace lordaNor.Forms.Torleren
{
    /// <summary>
    /// second page of the TorleRen wizard for 2D sensors; the project is the 2D template as it is
    /// </summary>
    internal class WyTorlerenWizardPage2_2D : WyTorlerenWizardPage2Base
    {
        private Label lblInfo;
        private Panel panelButtons;
        private Button btnBack;
        private Button btnDone;
        private Button btnCancel;

        public WyTorlerenWizardPage2_2D(WyTorlerenWizard wizard, WyTorlerenWizardPage1 page1)
            : base(wizard, page1)
        {
            InitializeComponent();
        }

        public override void CreateProject(string filePath)
        {
            File.WriteAllBytes(filePath, Properties.Resources.TORLEREN_Template_2D);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            _wizard.SetupPage1();
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            _wizard.DialogResult = DialogResult.OK;
            _wizard.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _wizard.DialogResult = DialogResult.Cancel;
            _wizard.Close();
        }

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Padding = new System.Windows.Forms.Padding(12);
            this.lblInfo.Text = "The project is created from the template for 2D sensors. Assign its sensors under Project > Devices.";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnBack);
            this.panelButtons.Controls.Add(this.btnDone);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(640, 40);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(391, 8);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnDone
            // 
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.Location = new System.Drawing.Point(472, 8);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(75, 23);
            this.btnDone.TabIndex = 1;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(553, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // WyTorlerenWizardPage2_2D
            // 
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.panelButtons);
            this.Name = "WyTorlerenWizardPage2_2D";
            this.Size = new System.Drawing.Size(640, 560);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
