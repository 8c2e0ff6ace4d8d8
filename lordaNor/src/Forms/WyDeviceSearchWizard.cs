/*
 * Searches the device bus, either for the devices the active project knows (by their URLs) or by a
 * scan of a range of bus addresses (the range is taken from the settings), shows the progress and
 * lists the measuring devices available afterwards. A running search can be cancelled; closing the
 * window while it runs cancels it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Calsaria.WyBus;
using lordaNor.Resources;
using lordaNor.WyBus;

namespace lordaNor.Forms
{
    internal class WyDeviceSearchWizard : WyFormBase
    {
        /// <summary>
        /// True from a Search click until the finish handler runs; closing the form while it is set
        /// cancels the search.
        /// </summary>
        private bool _searching;
        /// <summary>
        /// Set by Stop search; the finish handler then leaves the progress bar where it stopped and
        /// prefixes the result text.
        /// </summary>
        private bool _cancelled;
        /// <summary>
        /// Distinct non-empty URLs of the active project's devices, compared ignoring case, filled
        /// once in the constructor.
        /// </summary>
        private readonly List<string> _knownUrls;

        private RadioButton rbKnown;
        private RadioButton rbScan;
        private NumericUpDown nudFrom;
        private Label lblTo;
        private NumericUpDown nudTo;
        private ProgressBar progressBar;
        private Label lblResult;
        private ListView lvDevices;
        private ColumnHeader colName;
        private ColumnHeader colType;
        private ColumnHeader colUrl;
        private Button btnSearch;
        private Button btnCancelSearch;
        private Button btnClose;

        public WyDeviceSearchWizard()
        {
            InitializeComponent();

            // the URLs of the devices the project has stored
            _knownUrls = (WyProject.ActiveProject?.SensorMapper.AvailableDevices ?? new List<CSensor>())
                .Select(x => x.Url)
                .Where(url => !string.IsNullOrEmpty(url))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // The text holds a {0}, so three known URLs show as "Search the project's devices
            // (3)"; with none, the option is disabled and scanning is selected.
            rbKnown.Text = string.Format(rbKnown.Text, _knownUrls.Count);
            rbKnown.Enabled = _knownUrls.Count > 0;
            rbKnown.Checked = _knownUrls.Count > 0;
            rbScan.Checked = _knownUrls.Count == 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Settings below the spinners' minimum of 1 are raised to it, so 0 becomes 1.
            nudFrom.Value = Math.Max(nudFrom.Minimum, WyDynamSettings.SearchRangeFrom);
            nudTo.Value = Math.Max(nudTo.Minimum, WyDynamSettings.SearchRangeTo);
            // Subscribed here and removed in OnFormClosing, so the shared WyDal instance stops
            // calling into this form once it closes.
            WyDal.Instance.OnDeviceSearchFinished += OnDeviceSearchFinished;
            WyDal.Instance.OnProgress += OnProgress;
            // A search already running leaves Search disabled until the finish event re-enables
            // it.
            btnSearch.Enabled = !WyDal.Instance.SearchInProgress;
            listDevices();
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
            // No second search starts while one is running.
            if (WyDal.Instance.SearchInProgress)
            {
                return;
            }
            _searching = true;
            _cancelled = false;
            setSearching(true);
            progressBar.Value = 0;
            lblResult.Text = Strings.StatusLabel_SearchingSensors;

            if (rbKnown.Checked)
            {
                // Known mode passes the URLs and OnProgress itself; scan mode sends one range
                // built from the two spinners, each cast to int.
                WyDal.Instance.searchDevicesAsync(_knownUrls, OnProgress);
            }
            else
            {
                WyDal.Instance.searchDevices(new List<ScanRange> { new ScanRange((int)nudFrom.Value, (int)nudTo.Value) });
            }
        }

        private void btnCancelSearch_Click(object sender, EventArgs e)
        {
            // Set before cancelling so the finish handler, run later on the UI thread, already
            // sees it.
            _cancelled = true;
            btnCancelSearch.Enabled = false;
            WyDal.Instance.CancelSearchDevices(false);
        }

        private void setSearching(bool searching)
        {
            btnSearch.Enabled = !searching;
            btnCancelSearch.Enabled = searching;
            // The known option stays disabled after a search when the project has no URLs.
            rbKnown.Enabled = !searching && _knownUrls.Count > 0;
            rbScan.Enabled = !searching;
            nudFrom.Enabled = !searching;
            nudTo.Enabled = !searching;
        }

        private void OnProgress(int percentage)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                // BeginInvoke moves the update to the UI thread without blocking the caller; the
                // value is clamped to 0 to 100, so 120 shows as 100 and -5 as 0.
                BeginInvoke(new MethodInvoker(() => progressBar.Value = Math.Max(0, Math.Min(100, percentage))));
            }
        }

        private void OnDeviceSearchFinished()
        {
            // A form without a handle or already disposed cannot BeginInvoke, so events arriving
            // then are dropped.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(() =>
            {
                _searching = false;
                setSearching(false);
                if (!_cancelled)
                {
                    progressBar.Value = 100;
                }
                // For example, 2 devices give the available-devices text with 2, and a cancelled
                // search puts "Search cancelled. " before it.
                int count = listDevices();
                lblResult.Text = count > 0
                    ? string.Format(Strings.Sensor_SensorSearch_DevicesAvailable, count)
                    : Strings.Sensor_SensorSearch_NoDevicesAvailable;
                if (_cancelled)
                {
                    lblResult.Text = "Search cancelled. " + lblResult.Text;
                }
            }));
        }

        /// <summary>
        /// Lists the measuring devices the bus has found.
        /// </summary>
        /// <returns>their number</returns>
        private int listDevices()
        {
            List<WyBusMeasuringDevice> devices = WyDal.Instance.AvailableMeasuringDevices;
            // BeginUpdate holds redrawing while the list is cleared and refilled.
            lvDevices.BeginUpdate();
            lvDevices.Items.Clear();
            foreach (WyBusMeasuringDevice device in devices)
            {
                lvDevices.Items.Add(new ListViewItem(new[] { device.Name, device.DeviceTypeName, device.URL }));
            }
            lvDevices.EndUpdate();
            return devices.Count;
        }

        /// <summary>
        /// Spinners range from 1 to 255; Stop search starts disabled, Enter presses Search, and Esc
        /// or Close closes the dialog through DialogResult Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbKnown = new System.Windows.Forms.RadioButton();
            this.rbScan = new System.Windows.Forms.RadioButton();
            this.nudFrom = new System.Windows.Forms.NumericUpDown();
            this.lblTo = new System.Windows.Forms.Label();
            this.nudTo = new System.Windows.Forms.NumericUpDown();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblResult = new System.Windows.Forms.Label();
            this.lvDevices = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colUrl = new System.Windows.Forms.ColumnHeader();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnCancelSearch = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTo)).BeginInit();
            this.SuspendLayout();
            // 
            // rbKnown
            // 
            this.rbKnown.AutoSize = true;
            this.rbKnown.Location = new System.Drawing.Point(12, 12);
            this.rbKnown.Name = "rbKnown";
            this.rbKnown.TabIndex = 0;
            this.rbKnown.Text = "Search the project's devices ({0})";
            // 
            // rbScan
            // 
            this.rbScan.AutoSize = true;
            this.rbScan.Location = new System.Drawing.Point(12, 40);
            this.rbScan.Name = "rbScan";
            this.rbScan.TabIndex = 1;
            this.rbScan.Text = "Scan addresses from";
            // 
            // nudFrom
            // 
            this.nudFrom.Location = new System.Drawing.Point(160, 39);
            this.nudFrom.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudFrom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudFrom.Name = "nudFrom";
            this.nudFrom.Size = new System.Drawing.Size(55, 20);
            this.nudFrom.TabIndex = 2;
            this.nudFrom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(222, 42);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "to";
            // 
            // nudTo
            // 
            this.nudTo.Location = new System.Drawing.Point(245, 39);
            this.nudTo.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudTo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudTo.Name = "nudTo";
            this.nudTo.Size = new System.Drawing.Size(55, 20);
            this.nudTo.TabIndex = 3;
            this.nudTo.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 72);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(456, 20);
            // 
            // lblResult
            // 
            this.lblResult.Location = new System.Drawing.Point(12, 100);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(456, 20);
            // 
            // lvDevices
            // 
            this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colName, this.colType, this.colUrl });
            this.lvDevices.FullRowSelect = true;
            this.lvDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvDevices.Location = new System.Drawing.Point(12, 124);
            this.lvDevices.MultiSelect = false;
            this.lvDevices.Name = "lvDevices";
            this.lvDevices.Size = new System.Drawing.Size(456, 150);
            this.lvDevices.TabIndex = 4;
            this.lvDevices.View = System.Windows.Forms.View.Details;
            this.colName.Text = "Device";
            this.colName.Width = 150;
            this.colType.Text = "Type";
            this.colType.Width = 110;
            this.colUrl.Text = "URL";
            this.colUrl.Width = 190;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(212, 286);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(80, 23);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnCancelSearch
            // 
            this.btnCancelSearch.Enabled = false;
            this.btnCancelSearch.Location = new System.Drawing.Point(300, 286);
            this.btnCancelSearch.Name = "btnCancelSearch";
            this.btnCancelSearch.Size = new System.Drawing.Size(80, 23);
            this.btnCancelSearch.TabIndex = 6;
            this.btnCancelSearch.Text = "Stop search";
            this.btnCancelSearch.UseVisualStyleBackColor = true;
            this.btnCancelSearch.Click += new System.EventHandler(this.btnCancelSearch_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(388, 286);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // WyDeviceSearchWizard
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(480, 321);
            this.Controls.Add(this.rbKnown);
            this.Controls.Add(this.rbScan);
            this.Controls.Add(this.nudFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.nudTo);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.lvDevices);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnCancelSearch);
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
