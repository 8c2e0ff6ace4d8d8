/*
 * Shows a project's sensors in a grid and lets the user bind each one to a wyBus measuring device.
 * It runs in one of two modes. In config mode it lists every sensor of the project's SensorMapper
 * and allows adding and removing sensors. In selection mode it lists a caller-supplied list and
 * insists that a given set of required sensors end up with a device. Grid edits are written
 * straight into the CSensor objects, and checkEntries re-validates the grid after every change,
 * enabling OK only when the entries are consistent. The form listens to WyDal's search-finished
 * event from construction until FormClosing and rebuilds the grid when a device search completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using lordaNor.WyBus;
using lordaNor.Resources;
using Calsaria.WyBus;

namespace lordaNor.Forms
{
    public partial class WyDevices : Form
    {
        /// <summary>
        /// Project that supplies and persists the sensors; GetProjectsUses also fills the "used"
        /// column and blocks removal.
        /// </summary>
        WyProject _prj;

        /// <summary>
        /// True between CellBeginEdit and CellEndEdit; while set, SearchDevices does not rebuild
        /// the combo lists under the open editor.
        /// </summary>
        bool _gridInEditing = false;
        /// <summary>
        /// Set when a device search ends during an edit, so CellEndEdit rebuilds the combo lists
        /// once the edit is done.
        /// </summary>
        bool _devicesChangedWhileEdit = false;

        /// <summary>
        /// Sensors created with Add Sensor that are not yet in the SensorMapper; their rows follow
        /// the _sensors rows, and save adds them to the mapper.
        /// </summary>
        List<CSensor> _newSensors = new List<CSensor>();
        /// <summary>
        /// Row source: in config mode it is reloaded from the mapper on every refreshDevices; in
        /// selection mode it is the caller's list.
        /// </summary>
        List<CSensor> _sensors = new List<CSensor>();
        /// <summary>
        /// Ids of sensors that must have a device before OK is enabled; checkEntries drops an id
        /// for good once its mapper entry has a WyBusDevice, and the list stays empty in config
        /// mode.
        /// </summary>
        List<string> _neededSensorIds = new List<string>();

        /// <summary>
        /// Original caption of the Stop Refresh button, restored after btnCancelSearch_Click
        /// changes it to "Cancelling ...".
        /// </summary>
        string _btnSearchText = "";

        /// <summary>
        /// True only when the form was closed through OK, after the new sensors were saved.
        /// </summary>
        public bool Ok { get { return _ok; } }

        bool _configMode = false;

        bool _ok = false;

        /// <summary>
        /// Opens the form in config mode over all sensors of the project.
        /// </summary>
        public WyDevices(WyProject prj)
            : this(prj, null, null)
        { }

        /// <summary>
        /// Passing a non-null sensors list selects selection mode; neededSensors is then
        /// dereferenced, so it must also be non-null (it may be empty).
        /// </summary>
        public WyDevices(WyProject prj, List<CSensor> sensors, List<CSensor> neededSensors)
        {
            InitializeComponent();

            // Read after InitializeComponent so the designer caption is captured before any cancel
            // overwrites it.
            _btnSearchText = btnCancelSearch.Text;
            WyDal.Instance.OnDeviceSearchFinished += OnDeviceSearchFinished;
            // The pending panel reflects a search that was already running before the form opened;
            // OnDeviceSearchFinished hides it again.
            if (WyDal.Instance.SearchInProgress)
            {
                pnlSearchPending.Visible = true;
                btnSearchDevices.Enabled = false;
            }
            else
            {
                pnlSearchPending.Visible = false;
                btnSearchDevices.Enabled = true;
            }

            _prj = prj;
            if (sensors != null)
            {
                // Config mode = false
                _configMode = false;

                _sensors = sensors;
                _neededSensorIds = neededSensors.Select(x => x.Id).ToList();

                // Selection mode hides the Remove buttons, the usage column and Add Sensor, and
                // zeroes the width of the button bar's second column.
                grdDevices.Columns["action"].Visible = false;
                grdDevices.Columns["used"].Visible = false;

                btnOk.Text = "OK";
                btnAddDevice.Visible = false;

                // collapse the second button column
                ltButtonBar.ColumnStyles[1].SizeType = SizeType.Absolute;
                ltButtonBar.ColumnStyles[1].Width = 0;
            }
            else
            {
                // Config mode = true
                _configMode = true;

                _sensors = _prj.SensorMapper.AvailableDevices;
            }

            grdDevices.BackgroundColor = Color.White;
            grdDevices.RowHeadersVisible = false;
            grdDevices.Rows.Clear();
            // Makes null status cells render blank instead of the image column's default
            // placeholder, since checkEntries sets null for rows without errors.
            grdDevices.Columns["status"].DefaultCellStyle.NullValue = null;

            // Fills the grid and runs checkEntries, so the OK button state is correct from the
            // first display.
            refreshDevices();
        }

        /// <summary>
        /// Invoke runs the body on the form's UI thread, so WyDal may raise the event from any
        /// thread.
        /// </summary>
        private void OnDeviceSearchFinished()
        {
            this.Invoke(new MethodInvoker(() => {
                btnCancelSearch.Text = _btnSearchText;
                pnlSearchPending.Visible = false;
                btnSearchDevices.Enabled = true;

                // A full rebuild, so rows, combo lists and validation all reflect the new device
                // set.
                refreshDevices();
            }));
        }

        /// <summary>
        /// Runs the search wizard modally and disposes it, then refreshes only the device combos so
        /// row order, names and descriptions stay in place.
        /// </summary>
        private void SearchDevices()
        {
            var wizard = new WyDeviceSearchWizard();

            wizard.ShowDialog();
            wizard.Dispose();
            if (_gridInEditing)
            {
                _devicesChangedWhileEdit = true;
                return;
            }

            refreshDeviceSelections();
        }

        /// <summary>
        /// Clears and recreates every row: _sensors first, then _newSensors, and finally
        /// re-validates.
        /// </summary>
        void refreshDevices()
        {
            if (_configMode == true)
            {
                _sensors = _prj.SensorMapper.AvailableDevices;
            }

            grdDevices.Rows.Clear();

            foreach (CSensor sensor in _sensors)
            {
                addLine(sensor);
            }

            foreach (CSensor sensor in _newSensors)
            {
                addLine(sensor);
            }

            checkEntries();
        }

        /// <summary>
        /// Rebuilds each row's device combo from the devices currently present, and updates its
        /// icon, URL and usage text, without recreating the rows.
        /// </summary>
        void refreshDeviceSelections()
        {
            foreach (DataGridViewRow row in grdDevices.Rows)
            {
                CSensor sensor = getSensorById(row.Tag as string);

                var cell = (DataGridViewComboBoxCell)row.Cells["device"];
                var oldValue = cell.Value as string;

                // Detaches the old list before the new one is built, so the cell is never bound to
                // a stale list.
                cell.DataSource = null;

                // The list is "" (Not Assigned), then each present device, then the sensor's own
                // DeviceName when it is absent. For example, a sensor bound to "X" while X is
                // offline gets "X (not found)", so the cell's value still matches an item.
                List<DeviceComboBoxItem> items = new List<DeviceComboBoxItem>() { new DeviceComboBoxItem("") };
                List<string> deviceNames = new List<string>();

                // find out wybus-device, and user-preference asssiciation
                foreach (var device in WyDal.Instance.GetWyBusInstance().AvailableMeasuringDevices)
                {
                    deviceNames.Add(device.Name);

                    items.Add(new DeviceComboBoxItem(device));
                }

                // add unavailable channels
                if (sensor.DeviceName != "" && !deviceNames.Contains(sensor.DeviceName))
                    items.Add(new DeviceComboBoxItem(sensor.DeviceName));

                // ValueMember makes the cell value the plain device name string, which is what
                // CellEndEdit and addLine compare against.
                cell.ValueMember = "DeviceName";
                cell.DisplayMember = "Text";
                cell.DataSource = items;
                setDeviceIcon(sensor, row);

                row.Cells["url"].Value = sensor.Url;
                row.Cells["used"].Value = string.Join(", ", _prj.GetProjectsUses(sensor.Id));
            }
        }

        /// <summary>
        /// Uses the bound device's icon scaled to the cell, or the generic sensor icon at its
        /// natural size when there is no device or the device has no icon.
        /// </summary>
        void setDeviceIcon(CSensor sensor, DataGridViewRow row)
        {
            var cell = (DataGridViewImageCell)row.Cells["icon"];
            Bitmap icon = null;

            if (sensor.WyBusDevice != null)
            {
                icon = sensor.WyBusDevice.GetIcon();
            }

            if (icon == null)
            {
                icon = (Bitmap)ResourcesHelper.GetSensorIcon();
                cell.ImageLayout = DataGridViewImageCellLayout.Normal;
            }
            else
            {
                cell.ImageLayout = DataGridViewImageCellLayout.Zoom;
            }

            cell.Value = icon;
        }

        void checkEntries()
        {
            List<CSensor> all = new List<CSensor>(_sensors);
            all.AddRange(_newSensors);

            // filter requested but available channels 
            for (int i = _neededSensorIds.Count - 1; i >= 0; i--)
            {
                string requestedId = _neededSensorIds[i];
                CSensor csensor = _prj.SensorMapper.GetDeviceById(requestedId);
                if (csensor.WyBusDevice != null)
                {
                    // remove found requested devices
                    _neededSensorIds.RemoveAt(i);
                }
            }

            // list of duplicate names
            var names = all.Select(x => (x.Name ?? "").ToLower()).ToList();
            var duplicates = names.GroupBy(x => x)
                            .Where(g => g.Count() > 1)
                            .Select(y => y.Key)
                            .ToList();

            // list of empty names
            var empty = all.Where(g => g.Name == "" || g.Name == null).Select(y => y.Id).ToList();

            var colorError = Color.FromArgb(252, 151, 144);

            // mark grid entries
            foreach (DataGridViewRow row in grdDevices.Rows)
            {
                // Resets every cell style first, so an error that has been corrected loses its
                // highlight on this pass.
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Style = new DataGridViewCellStyle()
                    {
                        BackColor = Color.White,
                        ForeColor = Color.Black
                    };

                var isError = false;

                if (empty.Contains(row.Tag))
                {
                    row.Cells["name"].Style = new DataGridViewCellStyle()
                    {
                        BackColor = colorError,
                        ForeColor = Color.Black
                    };

                    isError = true;
                }

                // A required sensor still without a device gets its device cell highlighted.
                if (_neededSensorIds.Contains(row.Tag))
                {
                    var combo = (DataGridViewComboBoxCell)row.Cells["device"];

                    row.Cells["device"].Style = new DataGridViewCellStyle()
                    {
                        BackColor = colorError,
                        ForeColor = Color.Black
                    };

                    isError = true;
                }

                // Compares the text shown in the name cell, lower-cased the same way as the
                // duplicates list.
                if (duplicates.Contains((row.Cells["name"].Value ?? "").ToString().ToLower()))
                {
                    row.Cells["name"].Style = new DataGridViewCellStyle()
                    {
                        BackColor = colorError,
                        ForeColor = Color.Black
                    };

                    isError = true;
                }

                // The previous warning bitmap is disposed because every pass stores a fresh copy
                // of the resource.
                var cellStatus = (DataGridViewImageCell)row.Cells["status"];
                (cellStatus.Value as Bitmap)?.Dispose();

                if (isError)
                    cellStatus.Value = new Bitmap(Properties.Resources.WarningHS);
                else
                    cellStatus.Value = null;
            }

            // OK requires no duplicate names, no empty names and no unresolved required sensors.
            var valid = duplicates.Count == 0 && empty.Count == 0 && _neededSensorIds.Count == 0;

            btnOk.Enabled = valid;
        }

        /// <summary>
        /// Add a line to the device grid
        /// </summary>
        /// <param name="sensor"></param>
        private void addLine(CSensor sensor)
        {
            // Appends one row for a sensor and fills its icon, name, device combo, URL,
            // description and usage text.
            int index = grdDevices.Rows.Add();

            var row = grdDevices.Rows[index];

            row.Height = 40;

            // The sensor id in Tag is the only link between a row and its CSensor; edits, removal
            // and validation all look it up from here.
            row.Tag = sensor.Id;

            setDeviceIcon(sensor, row);
            row.Cells["name"].Value = sensor.Name;

            List<DeviceComboBoxItem> items = new List<DeviceComboBoxItem>() { new DeviceComboBoxItem("") };
            List<string> registeredDevices = new List<string>();

            // find out installed/present wyBus devices
            foreach (var device in WyDal.Instance.GetWyBusInstance().AvailableMeasuringDevices)
            {
                registeredDevices.Add(device.Name);
                items.Add(new DeviceComboBoxItem(device));
            }

            // Mirrors refreshDeviceSelections so that the stored device name remains selectable
            // even when that device is absent.
            if (sensor.DeviceName != "" && !registeredDevices.Contains(sensor.DeviceName))
                items.Add(new DeviceComboBoxItem(sensor.DeviceName));

            var cellDevice = (DataGridViewComboBoxCell)row.Cells["device"];
            cellDevice.ValueMember = "DeviceName";
            cellDevice.DisplayMember = "Text";
            cellDevice.DataSource = items;

            // The value is the bound device's name, or else the stored DeviceName; both are
            // present as items in the list above.
            if (sensor.WyBusDevice == null)
                cellDevice.Value = sensor.DeviceName;
            else
                cellDevice.Value = sensor.WyBusDevice.Name;

            row.Cells["url"].Value = sensor.Url;

            row.Cells["description"].Value = sensor.Description;

            row.Cells["used"].Value = string.Join(", ", _prj.GetProjectsUses(sensor.Id));
        }

        /// <summary>
        /// Searches the mapper's sensors first, then the unsaved new ones, and returns null when
        /// the id is in neither.
        /// </summary>
        private CSensor getSensorById(string id)
        {
            foreach (var sensor in _prj.SensorMapper.AvailableDevices)
            {
                if (sensor.Id == id)
                    return sensor;
            }

            foreach (var sensor in _newSensors)
            {
                if (sensor.Id == id)
                    return sensor;
            }

            return null;
        }

        /// <summary>
        /// Drops the id from the unsaved list and also asks the mapper to remove it, so one call
        /// covers both new and stored sensors.
        /// </summary>
        private void RemoveSensorById(string sensorId)
        {
            for (int i = _newSensors.Count - 1; i >= 0; i--)
            {
                CSensor sensor = _newSensors[i];
                if (sensor.Id == sensorId)
                {
                    _newSensors.RemoveAt(i);
                }
            }
            _prj.SensorMapper.RemoveSensor(sensorId);
        }

        /// <summary>
        /// Moves the unsaved sensors into the mapper, then persists the whole project.
        /// </summary>
        private void save()
        {
            foreach (CSensor sensor in _newSensors)
            {
                _prj.SensorMapper.AddSensor(sensor);
            }
            _newSensors.Clear();
            _prj.Save();
        }

        private void grdDevices_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _L("Begin grid edit");

            _gridInEditing = true;
        }

        /// <summary>
        /// Copies the edited cell back into its sensor. When the sensor cannot be found, the edit
        /// is not applied, but the grid is still re-validated and the editing flag is still
        /// cleared.
        /// </summary>
        private void grdDevices_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string id = grdDevices.Rows[e.RowIndex].Tag as string;
            CSensor sensor = getSensorById(id);

            if (sensor != null)
            {
                var row = grdDevices.Rows[e.RowIndex];

                if (grdDevices.Columns[e.ColumnIndex].Name == "name")
                    sensor.Name = row.Cells["name"].Value as string;

                if (grdDevices.Columns[e.ColumnIndex].Name == "description")
                    sensor.Description = row.Cells["description"].Value as string;

                if (grdDevices.Columns[e.ColumnIndex].Name == "device")
                {
                    var cell = (DataGridViewComboBoxCell)row.Cells["device"];
                    string value = cell.Value as string;

                    // Mono's grid combo box hands back the text shown, not the ValueMember
                    var shown = (cell.DataSource as List<DeviceComboBoxItem>)?.Find(x => x.Text == value);
                    if (shown != null)
                    {
                        value = shown.DeviceName;
                        cell.Value = value;
                    }

                    // The "" value is the Not Assigned entry.
                    if (value == "")
                    {
                        sensor.ReleaseDevice();
                    }
                    else
                    {
                        string oldValue = sensor.DeviceName;
                        sensor.AssignNewDevice(value);

                        string name = row.Cells["name"].Value as string;

                        // Renames the sensor when its name is empty or still equals the old device
                        // name. For example, "D1" bound to D1 becomes "D2" when D2 is picked,
                        // while a sensor named "Boiler" keeps its name.
                        if (sensor.Name == "" || oldValue == name)
                        {
                            sensor.Name = value;
                            row.Cells["name"].Value = sensor.Name;
                        }
                    }

                    setDeviceIcon(sensor, row);
                    row.Cells["url"].Value = sensor.Url;
                }
            }

            checkEntries();

            _gridInEditing = false;

            _L("Grid edit done");

            if (_devicesChangedWhileEdit)
            {
                refreshDeviceSelections();
            }
        }

        /// <summary>
        /// Clicks on the header row give RowIndex -1, so Rows[-1] throws, and the catch below
        /// swallows it.
        /// </summary>
        private void grdDevices_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                var row = grdDevices.Rows[e.RowIndex];

                if (grdDevices.Columns[e.ColumnIndex] is DataGridViewButtonColumn && row.Cells["action"].ColumnIndex == e.ColumnIndex)
                {
                    // Remove button for line has been pressed
                    string sensorId = row.Tag as string;
                    var sensor = getSensorById(sensorId);

                    // A sensor used by any program in the project is never removed; its program
                    // names are listed instead.
                    var sensorUses = _prj.GetProjectsUses(sensorId);
                    if (sensorUses.Count > 0)
                    {
                        string uses = string.Join(",", sensorUses);
                        MessageBox.Show($"Can not remove this sensor.\nIt is used in programs(s):\n{uses}",
                                        $"Remove Sensor {sensor.Name}",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning
                                        );
                        return;
                    }

                    RemoveSensorById(sensorId);
                    refreshDevices();
                }

            }
            catch (ArgumentOutOfRangeException)
            {
                // ignored
            }
        }


        private void btnSearchDevices_Click(object sender, EventArgs e)
        {
            SearchDevices();
        }

        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            // The new sensor lives only in the grid and _newSensors until OK calls save.
            CSensor sensor = _prj.SensorMapper.CreateTempSensor();
            addLine(sensor);

            _newSensors.Add(sensor);

            checkEntries();
        }

        /// <summary>
        /// Saves the new sensors and the project, then closes with Ok set to true.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            save();
            _ok = true;
            _newSensors.Clear();
            Close();
        }

        /// <summary>
        /// Closes without saving the project; new sensors are discarded, while edits already
        /// written into existing sensor objects stay on those objects.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _ok = false;
            _newSensors.Clear();
            Close();
        }


        /// <summary>
        /// Writes a debug line through the wyBus instance's logger, prefixed with "Devices: ".
        /// </summary>
        private void _L(string text, params object[] args)
        {
            WyDal.Instance.GetWyBusInstance().LogDebug("Devices: " + text, args);
        }

        private void btnCancelSearch_Click(object sender, EventArgs e)
        {
            // The caption stays "Cancelling ..." until OnDeviceSearchFinished restores it from
            // _btnSearchText.
            btnCancelSearch.Text = "Cancelling ...";

            WyDal.Instance.CancelSearchDevices(false);
        }

        private void WyDevices_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaches from the WyDal singleton so a later search does not call Invoke on a closed
            // form.
            WyDal.Instance.OnDeviceSearchFinished -= OnDeviceSearchFinished;
        }

        /// <summary>
        /// Combo entry that pairs a device name (the cell value) with its display text; Device is
        /// null for the Not Assigned entry and for absent devices.
        /// </summary>
        private class DeviceComboBoxItem
        {
            public string DeviceName { get; }

            public string Text { get; }
            public WyBusMeasuringDevice Device = null;

            public DeviceComboBoxItem(string deviceName)
            {
                DeviceName = deviceName;
                Device = null;

                if (deviceName == "")
                {
                    Text = "Not Assigned";
                }
                else
                {
                    Text = deviceName + " (not found)";
                }
            }
            public DeviceComboBoxItem(WyBusMeasuringDevice device)
            {
                DeviceName = device.Name;
                Device = device;
                // Shows the name followed by the device type, in the form "Name (TypeName)".
                Text = String.Format("{0} ({1})", device.Name, device.DeviceTypeName);
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
