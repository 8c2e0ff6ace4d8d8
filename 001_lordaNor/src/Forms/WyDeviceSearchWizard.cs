/*
 * Searches the device bus for devices in an address range (taken from the settings) and tells
 * how many measuring devices are available afterwards. Closing the window while the search runs
 * cancels it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Calsaria.WyBus;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Forms
{
    internal class WyDeviceSearchWizard : WyFormBase
    {
        private bool _searching;

        private Label lblRange;
        private NumericUpDown nudFrom;
        private Label lblTo;
        private NumericUpDown nudTo;
        private ProgressBar progressBar;
        private Label lblResult;
        private Button btnSearch;
        private Button btnClose;

        public WyDeviceSearchWizard()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            nudFrom.Value = WyDynamSettings.SearchRangeFrom;
            nudTo.Value = WyDynamSettings.SearchRangeTo;
            WyDal.Instance.OnDeviceSearchFinished += OnDeviceSearchFinished;
            WyDal.Instance.OnProgress += OnProgress;
            btnSearch.Enabled = !WyDal.Instance.SearchInProgress;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_searching)
            {
                WyDal.Instance.CancelSearchDevices(false);
            }
            WyDal.Instance.OnDeviceSearchFinished -= OnDeviceSearchFinished;
            WyDal.Instance.OnProgress -= OnProgress;
            base.OnFormClosing(e);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            _searching = true;
            btnSearch.Enabled = false;
            nudFrom.Enabled = false;
            nudTo.Enabled = false;
            progressBar.Value = 0;
            lblResult.Text = Strings.StatusLabel_SearchingSensors;

            WyDal.Instance.searchDevices(new List<ScanRange> { new ScanRange((int)nudFrom.Value, (int)nudTo.Value) });
        }

        private void OnProgress(int percentage)
        {
            BeginInvoke(new MethodInvoker(() => progressBar.Value = Math.Max(0, Math.Min(100, percentage))));
        }

        private void OnDeviceSearchFinished()
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                _searching = false;
                progressBar.Value = 100;
                int count = WyDal.Instance.AvailableMeasuringDevices.Count;
                lblResult.Text = count > 0
                    ? string.Format(Strings.Sensor_SensorSearch_DevicesAvailable, count)
                    : Strings.Sensor_SensorSearch_NoDevicesAvailable;
                btnSearch.Enabled = true;
                nudFrom.Enabled = true;
                nudTo.Enabled = true;
            }));
        }

        private void InitializeComponent()
        {
            this.lblRange = new System.Windows.Forms.Label();
            this.nudFrom = new System.Windows.Forms.NumericUpDown();
            this.lblTo = new System.Windows.Forms.Label();
            this.nudTo = new System.Windows.Forms.NumericUpDown();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblResult = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(12, 15);
            this.lblRange.Name = "lblRange";
            this.lblRange.Text = "Search addresses from";
            // 
            // nudFrom
            // 
            this.nudFrom.Location = new System.Drawing.Point(150, 12);
            this.nudFrom.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudFrom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudFrom.Name = "nudFrom";
            this.nudFrom.Size = new System.Drawing.Size(55, 20);
            this.nudFrom.TabIndex = 0;
            this.nudFrom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(212, 15);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "to";
            // 
            // nudTo
            // 
            this.nudTo.Location = new System.Drawing.Point(235, 12);
            this.nudTo.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudTo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudTo.Name = "nudTo";
            this.nudTo.Size = new System.Drawing.Size(55, 20);
            this.nudTo.TabIndex = 1;
            this.nudTo.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 44);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(356, 20);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(12, 72);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(356, 20);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(212, 100);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(293, 100);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // WyDeviceSearchWizard
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(380, 135);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.nudFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.nudTo);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyDeviceSearchWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device search";
            ((System.ComponentModel.ISupportInitialize)(this.nudFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
