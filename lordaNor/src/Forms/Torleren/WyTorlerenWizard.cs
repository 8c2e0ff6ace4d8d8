/*
 * The TorleRen wizard: page 1 chooses the number of steps of a turn and the sensor kind, page 2
 * (the 1D or 2D page, created from page 1's choice) the sensors and timing. Page 2 ends the wizard
 * with OK or Cancel; with OK the caller asks for a file and calls CreateProject, which page 2
 * carries out.
 */
using System;
using System.Windows.Forms;

namespace lordaNor.Forms.Torleren
{
    internal class WyTorlerenWizard : WyFormBase
    {
        private readonly WyTorlerenWizardPage1 _page1;
        private WyTorlerenWizardPage2Base _page2;

        public WyTorlerenWizard()
        {
            InitializeComponent();
            _page1 = new WyTorlerenWizardPage1(this) { Dock = DockStyle.Fill };
            SetupPage1();
        }

        public void SetupPage1()
        {
            Controls.Clear();
            Controls.Add(_page1);
        }

        /// <summary>
        /// shows page 2 for the sensor kind chosen on page 1; it is created anew each time, because
        /// that choice may have changed
        /// </summary>
        public void SetupPage2()
        {
            _page2?.Dispose();
            _page2 = WyTorlerenWizardPage2Base.Create(this, _page1);
            _page2.Dock = DockStyle.Fill;
            Controls.Clear();
            Controls.Add(_page2);
        }

        public void CreateProject(string filePath)
        {
            _page2.CreateProject(filePath);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WyTorlerenWizard
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(640, 560);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyTorlerenWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TorleRen Wizard";
            this.ResumeLayout(false);
        }
    }
}
