/*
 * Runs a two-position reversal measurement for a list of angle sensors and writes a corrected
 * absolute zero offset back to chosen sensors. Each grid row holds a DeviceItem in its Tag; that
 * item averages incoming angle samples over a time window, captures the averaged value at position
 * A and at position B, and derives a new offset from the pair. Sensor callbacks are registered
 * when the form is shown and removed when it closes, and every sample is marshalled to the UI
 * thread before it touches a row. Rows eligible for writing are tracked by device id, refreshGrid
 * redraws all rows from their items, and the write button pushes new offsets to the sensors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Resources;
using lordaNor.WyBus;
using Calsaria.Support.Units;
using Calsaria.WyBus;

namespace lordaNor.Forms
{
    internal class WyReversalMeasurementForm : WyFormBase
    {
        private readonly WyProgram _program;
        private List<CSensor> _sensors;
        /// <summary>
        /// Device ids whose rows get a tick and are written by the write button; filled when a read
        /// completes both positions or by the read-all-B button.
        /// </summary>
        private HashSet<string> _selectedDevices = new HashSet<string>();

        /// <summary>
        /// False only after the most recent offset write failed; btnOk_Click turns it into
        /// DialogResult.Abort.
        /// </summary>
        public bool Successfull { get; set; } = true;

        /// <summary>
        /// Display unit for every angle cell; starts as the project preset and follows the unit
        /// selector.
        /// </summary>
        private WyDynamAngleFormatPreset _selectedUnit = null;

        /// <summary>
        /// Per-row measurement state: the smoothed live value, the two captured readings, the
        /// offset currently on the sensor and the offset derived from the readings.
        /// </summary>
        private class DeviceItem
        {
            private double _filteredValue;
            public string DeviceId { get; }
            /// <summary>
            /// Averaging window in seconds; at 0.01 or below no averaging happens and each sample
            /// is used as it arrives.
            /// </summary>
            public double FilterTime { get; set; }
            public double? CurrentOffset { get; set; }
            /// <summary>
            /// Absolute gap between the derived and current offset, or null until both exist; e.g.
            /// current 1.0 and new 1.1 give 0.1.
            /// </summary>
            public double? OffsetDifference
            {
                get
                {
                    if (CurrentOffset != null && NewOffset != null)
                        return Math.Abs(NewOffset.Value - CurrentOffset.Value);
                    else return null;
                }
            }
            public double? ValueA
            {
                get
                {
                    if (_valueA == null) return null;
                    return _valueA.Value;
                }
            }
            public double? ValueB
            {
                get
                {
                    if (_valueB == null) return null;
                    return _valueB.Value;
                }
            }
            /// <summary>
            /// Keeps its value after Reset, so after a write it still equals the offset just
            /// written.
            /// </summary>
            public double? NewOffset { get; set; } = null;

            private double? _valueA = null;
            private double? _valueB = null;
            /// <summary>
            /// Samples inside the averaging window; trimmed on each addValue call, so a changed
            /// FilterTime takes effect with the next sample.
            /// </summary>
            private List<WyBusValue> _filter = new List<WyBusValue>();

            public DeviceItem(string sensorId, double absZeroAngle)
            {
                DeviceId = sensorId;
                CurrentOffset = absZeroAngle;
            }

            /// <summary>
            /// Clears only the two captured readings, leaving NewOffset and CurrentOffset
            /// untouched.
            /// </summary>
            public void Reset()
            {
                _valueA = null;
                _valueB = null;
            }

            /// <summary>
            /// Captures the value most recently smoothed by addValue and returns true only if
            /// reading B is also present, which is how callers decide to select the row.
            /// </summary>
            public bool SetA()
            {
                _valueA = _filteredValue;
                return calcOffset();
            }

            public bool SetB()
            {
                _valueB = _filteredValue;
                return calcOffset();
            }

            /// <summary>
            /// Adds the sample, drops those older than FilterTime seconds before now (UTC), and
            /// averages the rest. With FilterTime 1.0 and samples 10 at now-0.5 s and 12 at now,
            /// the result is 11, while a sample at now-1.5 s is dropped. If every sample is outside
            /// the window, the raw value is used.
            /// </summary>
            public double addValue(WyBusValue value)
            {
                if (FilterTime > 0.01)
                {
                    _filter.Add(value);
                    _filter = _filter.Where<WyBusValue>(v => v.TimeStamp > DateTime.UtcNow.AddSeconds(-1 * FilterTime)).ToList();
                    if (_filter.Count > 0)
                    {
                        _filteredValue = _filter.Select(v => v.Value).Average();
                    }
                    else
                    {
                        _filteredValue = value.Value;
                    }
                }
                else
                {
                    _filteredValue = value.Value;
                }
                return _filteredValue;
            }

            /// <summary>
            /// Takes the midpoint of the two readings and adds it to the current offset; e.g. A =
            /// 0.4, B = -0.2 and current offset 1.0 give (0.4 + -0.2) / 2 + 1.0 = 1.1. With either
            /// reading missing the new offset goes back to null.
            /// </summary>
            private bool calcOffset()
            {
                if (ValueA != null && ValueB != null)
                {
                    NewOffset = (ValueA.Value + ValueB.Value) / 2d + CurrentOffset.Value;
                    return true;
                }
                else
                {
                    NewOffset = null;
                    return false;
                }
            }


        }

        public WyReversalMeasurementForm(WyProgram program, List<CSensor> sensors)
        {
            _program = program;
            _sensors = sensors;
            // Designer setup must run first because the lines below use the controls and columns
            // it creates.
            InitializeComponent();
            _selectedUnit = program.Project.AngleFormatPreset;
            this.cmbUnit.SelectedAngleFormatPreset = program.Project.AngleFormatPreset;

            // Replaces the designer texts with localized strings after resources have been
            // applied.
            this.btnWriteSelectedOffset.Text = Strings.ReversalMeasurement_UseNewOffset;
            this.dataGridView.Columns["colReadA"].HeaderText = Strings.ReversalMeasurement_ReadPosA;
            this.dataGridView.Columns["colReadB"].HeaderText = Strings.ReversalMeasurement_ReadPosB;

            // Overrides the designer's "null" text so an unticked row shows an empty cell.
            this.dataGridView.Columns["selected"].DefaultCellStyle.NullValue = null;

        }

        /// <summary>
        /// Rows and callbacks are set up here, after the form is visible, and not in the
        /// constructor; the callback only ever updates rows that already exist.
        /// </summary>
        private void WyReversalMeasurementForm_Shown(object sender, EventArgs e)
        {
            foreach (var s in _sensors)
            {
                s.registerAngleReceived(_wyBus_OnAngleReceived);
                AddRow(s);
            }
            refreshGrid();
        }

        /// <summary>
        /// Deregisters the same handler so sensors stop calling back into a closed form.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            foreach (var s in _sensors)
            {
                s.deregisterAngleReceived(_wyBus_OnAngleReceived);
            }
            base.OnClosed(e);
        }

        private DataGridViewRow AddRow(CSensor sensor)
        {
            var i = dataGridView.Rows.Add();
            var row = this.dataGridView.Rows[i];
            DeviceItem deviceItem = new DeviceItem(sensor.Id, sensor.AbsoluteZeroOffset);
            row.Tag = deviceItem;
            row.Cells["colSensor"].Value = $"{sensor.Name} ({sensor.DeviceName})";
            return row;
        }

        /// <summary>
        /// Runs on whatever thread raises the sensor event; Invoke moves the work onto the UI
        /// thread, where the grid and the DeviceItem filter lists are accessed. Rows are matched by
        /// looking up each row's sensor and comparing DeviceName with the sender's, so every row
        /// sharing that device name receives the sample.
        /// </summary>
        private void _wyBus_OnAngleReceived(CSensor sensor, WyBusValue value)
        {
            this.Invoke(new MethodInvoker(() =>
            {
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    var item = row.Tag as DeviceItem;
                    var s = _program.SensorMapper.GetDeviceById(item.DeviceId);
                    if (s.DeviceName == sensor.DeviceName)
                    {
                        var v = item.addValue(value);
                        row.Cells["colCurrentValue"].Value = new Angle(v, _selectedUnit);
                    }
                }
            }));
        }

        /// <summary>
        /// Sets the sensor's offset and clears the row's readings. A WyBusException shows an error
        /// box and returns false, which makes the caller stop its loop.
        /// </summary>
        private bool writeAbsoluteValue(DeviceItem itm, CSensor sensor)
        {
            try
            {
                sensor.AbsoluteZeroOffset = (double)itm.NewOffset;
                itm.Reset();
                _L("absolute value {0} written to sensor {1}:{2}", itm.NewOffset, sensor.Name, sensor.DeviceName);
                Successfull = true;
            }
            catch (WyBusException)
            {
                MessageBox.Show($"Writing offset to sensor {sensor.Name}:{sensor.DeviceName} failed", "Write Offset Errror", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Successfull = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds every cell except the live value column, which only the sensor callback writes,
        /// so a unit change shows there from the next sample.
        /// </summary>
        private void refreshGrid()
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var itm = row.Tag as DeviceItem;
                if (itm.ValueA.HasValue)
                    row.Cells["colValueA"].Value = new Angle((double)itm.ValueA.Value, _selectedUnit);
                else
                    row.Cells["colValueA"].Value = "";

                if (itm.ValueB != null)
                    row.Cells["colValueB"].Value = new Angle((double)itm.ValueB.Value, _selectedUnit);
                else
                    row.Cells["colValueB"].Value = "";

                if (itm.CurrentOffset != null)
                    row.Cells["colCurrentOffset"].Value = new Angle((double)itm.CurrentOffset.Value, _selectedUnit);
                else
                    row.Cells["colCurrentOffset"].Value = "";

                if (itm.NewOffset != null)
                    row.Cells["colNewOffset"].Value = new Angle((double)itm.NewOffset.Value, _selectedUnit);
                else
                    row.Cells["colNewOffset"].Value = "";

                if (itm.OffsetDifference != null)
                    row.Cells["colOffsetDifference"].Value = new Angle(Math.Abs((double)itm.OffsetDifference.Value), _selectedUnit);
                else
                    row.Cells["colOffsetDifference"].Value = "";

                // A fresh copy of the tick bitmap is made for each selected row, and the replaced
                // image is disposed only after the cell no longer refers to it.
                Bitmap img = null;
                if (_selectedDevices.Contains(itm.DeviceId))
                {
                    img = new Bitmap(Properties.Resources.checkedTick);
                }
                var cellCtrl = (DataGridViewImageCell)row.Cells["selected"];
                var oldImg = cellCtrl.Value as Image;
                cellCtrl.Value = img;
                oldImg?.Dispose();
            }
            btnWriteSelectedOffset.Enabled = _selectedDevices.Count > 0;
        }

        /// <summary>
        /// Button columns capture A or B and select the row once both readings exist; a content
        /// click in any other column only removes the row from the selection.
        /// </summary>
        private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

            if (e.RowIndex < 0) return;
            DataGridViewRow row = dataGridView.Rows[e.RowIndex];
            var itm = row.Tag as DeviceItem;
            var s = _program.SensorMapper.GetDeviceById(itm.DeviceId);
            if (dataGridView.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                if (row.Cells["colReadA"].ColumnIndex == e.ColumnIndex)
                {
                    if (itm.SetA())
                    {
                        _selectedDevices.Add(itm.DeviceId);
                    }
                    refreshGrid();
                }
                else if (row.Cells["colReadB"].ColumnIndex == e.ColumnIndex)
                {
                    if (itm.SetB())
                    {
                        _selectedDevices.Add(itm.DeviceId);
                    }
                    refreshGrid();
                }
            }
            else
            {
                if (_selectedDevices.Contains(itm.DeviceId))
                {
                    _selectedDevices.Remove(itm.DeviceId);
                }
            }
            refreshGrid();
        }


        /// <summary>
        /// Walks the rows in grid order, writing only selected rows that have a derived offset, and
        /// stops at the first failed write. sel reflects the last write attempted, so it is false
        /// when a write failed or when no selected row had a new offset. Only when it is true are
        /// the cursor restored, the selection cleared and the grid redrawn.
        /// </summary>
        private void btnWriteSelectedOffset_Click(object sender, EventArgs e)
        {
            _L("START write Absolute offset to selected sensors");
            bool sel = false;
            Cursor.Current = Cursors.WaitCursor;
            foreach (var row in dataGridView.Rows.Cast<DataGridViewRow>())
            {
                var itm = row.Tag as DeviceItem;
                var s = _program.SensorMapper.GetDeviceById(itm.DeviceId);

                if (!_selectedDevices.Contains(s.Id))
                {
                    continue;
                }

                if (itm.NewOffset != null)
                {
                    bool ret = writeAbsoluteValue(itm, s);
                    sel = ret;
                    if (!ret) {
                        _L("Write Absolute offset to selected sensors cancelled due error");
                        break;
                    }
                    // After this the row's offset difference becomes zero, because NewOffset is
                    // kept by Reset.
                    itm.CurrentOffset = itm.NewOffset;
                }
            }
            if (!sel)
            {
                _E("No Sensors selected!");
            }
            else
            {
                _L("Write Absolute offset to selected sensors is done");
                Cursor.Current = Cursors.Default;
                _selectedDevices.Clear();
                refreshGrid();
            }
        }

        /// <summary>
        /// OK unless the last write attempt failed; offsets already written remain on the sensors
        /// either way.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (Successfull)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Abort;
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Captures A for every row without changing the selection, even when B already exists.
        /// </summary>
        private void btnReadAllA_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var itm = row.Tag as DeviceItem;
                itm.SetA();
            }
            refreshGrid();
        }

        /// <summary>
        /// Selects every row whatever SetB returns; rows still lacking reading A are then skipped
        /// by the write loop because their NewOffset is null.
        /// </summary>
        private void btnReadAllB_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var itm = row.Tag as DeviceItem;
                itm.SetB();
                _selectedDevices.Add(itm.DeviceId);
            }
            refreshGrid();
        }

        #region Logging


        /// <summary>
        /// All three helpers log under the same tab-padded source tag.
        /// </summary>
        private void _L(string s, params object[] args)
        {
            WyDal.LogInfo("ReversalMeasurement\t\t", s, args);
        }

        private void _W(string s)
        {
            WyDal.LogWarning("ReversalMeasurement\t\t", s);
        }
        private void _E(string s)
        {
            WyDal.LogError("ReversalMeasurement\t\t", s);
        }
        #endregion Logging

        /// <summary>
        /// Cancels any selection immediately, so clicks never leave rows highlighted despite
        /// full-row selection.
        /// </summary>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            dataGridView.ClearSelection();
        }

        private void cmbUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            this._selectedUnit = this.cmbUnit.SelectedAngleFormatPreset;
            refreshGrid();
        }

        /// <summary>
        /// Applies the new window to every row; the grid is redrawn once per row.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            var v = (double)numericUpDown1.Value;
            foreach (var row in dataGridView.Rows.Cast<DataGridViewRow>())
            {
                var itm = row.Tag as DeviceItem;
                itm.FilterTime = v;
                refreshGrid();
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private Button btnOk;
        private Button btnWriteSelectedOffset;
        private Label lblHelp;
        private Button btnCancel;
        private Button btnReadAllA;
        private Button btnReadAllB;
        private Panel panel1;
        private Label label2;
        private NumericUpDown numericUpDown1;
        private Label label1;
        private WySelectUnitControl cmbUnit;
        private DataGridViewImageColumn selected;
        private DataGridViewTextBoxColumn colSensor;
        private DataGridViewTextBoxColumn colCurrentValue;
        private DataGridViewTextBoxColumn colCurrentOffset;
        private DataGridViewTextBoxColumn colNewOffset;
        private DataGridViewTextBoxColumn colOffsetDifference;
        private DataGridViewTextBoxColumn colValueA;
        private DataGridViewButtonColumn colReadA;
        private DataGridViewTextBoxColumn colValueB;
        private DataGridViewButtonColumn colReadB;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the help label, grid and button bar in rows 0 to 2 of the outer table. The two
        /// read columns show their column text on every button, and the constructor later changes
        /// their header texts.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyReversalMeasurementForm));
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.dataGridView = new DataGridView();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.btnOk = new Button();
            this.btnWriteSelectedOffset = new Button();
            this.btnCancel = new Button();
            this.btnReadAllA = new Button();
            this.btnReadAllB = new Button();
            this.panel1 = new Panel();
            this.label2 = new Label();
            this.numericUpDown1 = new NumericUpDown();
            this.label1 = new Label();
            this.cmbUnit = new WySelectUnitControl();
            this.lblHelp = new Label();
            this.selected = new DataGridViewImageColumn();
            this.colSensor = new DataGridViewTextBoxColumn();
            this.colCurrentValue = new DataGridViewTextBoxColumn();
            this.colCurrentOffset = new DataGridViewTextBoxColumn();
            this.colNewOffset = new DataGridViewTextBoxColumn();
            this.colOffsetDifference = new DataGridViewTextBoxColumn();
            this.colValueA = new DataGridViewTextBoxColumn();
            this.colReadA = new DataGridViewButtonColumn();
            this.colValueB = new DataGridViewTextBoxColumn();
            this.colReadB = new DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.selected,
            this.colSensor,
            this.colCurrentValue,
            this.colCurrentOffset,
            this.colNewOffset,
            this.colOffsetDifference,
            this.colValueA,
            this.colReadA,
            this.colValueB,
            this.colReadB});
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView_CellContentClick);
            this.dataGridView.SelectionChanged += new EventHandler(this.dataGridView_SelectionChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.dataGridView, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblHelp, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 7, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnWriteSelectedOffset, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 8, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnReadAllA, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnReadAllB, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbUnit, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnWriteSelectedOffset
            // 
            resources.ApplyResources(this.btnWriteSelectedOffset, "btnWriteSelectedOffset");
            this.btnWriteSelectedOffset.Name = "btnWriteSelectedOffset";
            this.btnWriteSelectedOffset.UseVisualStyleBackColor = true;
            this.btnWriteSelectedOffset.Click += new EventHandler(this.btnWriteSelectedOffset_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnReadAllA
            // 
            resources.ApplyResources(this.btnReadAllA, "btnReadAllA");
            this.btnReadAllA.Name = "btnReadAllA";
            this.btnReadAllA.UseVisualStyleBackColor = true;
            this.btnReadAllA.Click += new EventHandler(this.btnReadAllA_Click);
            // 
            // btnReadAllB
            // 
            resources.ApplyResources(this.btnReadAllB, "btnReadAllB");
            this.btnReadAllB.Name = "btnReadAllB";
            this.btnReadAllB.UseVisualStyleBackColor = true;
            this.btnReadAllB.Click += new EventHandler(this.btnReadAllB_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ValueChanged += new EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbUnit
            // 
            resources.ApplyResources(this.cmbUnit, "cmbUnit");
            this.cmbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbUnit.FormattingEnabled = true;
            this.cmbUnit.Name = "cmbUnit";
            this.cmbUnit.SelectedAngleFormatPreset = null;
            this.cmbUnit.SelectedIndexChanged += new EventHandler(this.cmbUnit_SelectedIndexChanged);
            // 
            // lblHelp
            // 
            resources.ApplyResources(this.lblHelp, "lblHelp");
            this.lblHelp.Name = "lblHelp";
            // 
            // selected
            // 
            this.selected.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.NullValue = "null";
            this.selected.DefaultCellStyle = dataGridViewCellStyle2;
            this.selected.Frozen = true;
            resources.ApplyResources(this.selected, "selected");
            this.selected.Name = "selected";
            this.selected.ReadOnly = true;
            this.selected.Resizable = DataGridViewTriState.False;
            // 
            // colSensor
            // 
            this.colSensor.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.colSensor.Frozen = true;
            resources.ApplyResources(this.colSensor, "colSensor");
            this.colSensor.Name = "colSensor";
            this.colSensor.ReadOnly = true;
            this.colSensor.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colCurrentValue
            // 
            this.colCurrentValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colCurrentValue, "colCurrentValue");
            this.colCurrentValue.Name = "colCurrentValue";
            this.colCurrentValue.ReadOnly = true;
            this.colCurrentValue.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colCurrentOffset
            // 
            this.colCurrentOffset.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colCurrentOffset, "colCurrentOffset");
            this.colCurrentOffset.Name = "colCurrentOffset";
            this.colCurrentOffset.ReadOnly = true;
            this.colCurrentOffset.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colNewOffset
            // 
            this.colNewOffset.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.colNewOffset.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.colNewOffset, "colNewOffset");
            this.colNewOffset.Name = "colNewOffset";
            this.colNewOffset.ReadOnly = true;
            this.colNewOffset.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colOffsetDifference
            // 
            this.colOffsetDifference.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colOffsetDifference, "colOffsetDifference");
            this.colOffsetDifference.Name = "colOffsetDifference";
            this.colOffsetDifference.ReadOnly = true;
            this.colOffsetDifference.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colValueA
            // 
            this.colValueA.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.colValueA, "colValueA");
            this.colValueA.Name = "colValueA";
            this.colValueA.ReadOnly = true;
            this.colValueA.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colReadA
            // 
            this.colReadA.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.colReadA, "colReadA");
            this.colReadA.Name = "colReadA";
            this.colReadA.Resizable = DataGridViewTriState.False;
            this.colReadA.Text = "Read H";
            this.colReadA.UseColumnTextForButtonValue = true;
            // 
            // colValueB
            // 
            this.colValueB.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.colValueB, "colValueB");
            this.colValueB.Name = "colValueB";
            this.colValueB.ReadOnly = true;
            this.colValueB.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colReadB
            // 
            this.colReadB.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.colReadB, "colReadB");
            this.colReadB.Name = "colReadB";
            this.colReadB.Text = "Read H'";
            this.colReadB.UseColumnTextForButtonValue = true;
            // 
            // WyReversalMeasurementForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "WyReversalMeasurementForm";
            this.Shown += new EventHandler(this.WyReversalMeasurementForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
