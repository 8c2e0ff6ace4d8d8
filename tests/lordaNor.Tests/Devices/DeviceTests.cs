/*
 * Tests the program's device handling against simulated bus devices that each test declares
 * through BusIni. The tests cover the devices window assigning a found device, and the search
 * wizard scanning an address range, searching known devices and being cancelled. They also cover
 * sensors saved and found again on load, a program run exporting sampled values to CSV, and the
 * reversal measurement writing a new zero offset. Each test writes the ini file first, lets a
 * device search read it, then clicks buttons and pumps messages with BusIni.Pump. LicenceTests
 * checks that both licences are refused without dongle or bus licence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calsaria.WyBus;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Security;
using lordaNor.WyBus;
using Xunit;

namespace lordaNor.Tests.Devices
{
    /// <summary>
    /// These tests all rewrite the same ini file and use the one WyDal instance, so the collection
    /// keeps them from running in parallel.
    /// </summary>
    [Collection(BusCollection.Name)]
    public class DeviceTests
    {
        /// <summary>
        /// Each file gets its own GUID-named folder under the temp path, so tests never see each
        /// other's projects or exports.
        /// </summary>
        private static string NewFile(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "lordaNorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        private static string Device(string section, string url, string name, string type, string values, string more = "")
        {
            return $"[{section}]\nUrl={url}\nName={name}\nType={type}\nValues={values}\n{more}\n";
        }

        [Fact]
        public void DevicesWindowAssignsABusDeviceAndOkSavesItIntoTheProject()
        {
            using (new BusIni(Device("D", "sim://dev-d", "Incl D", "angle", "0.001")))
            using (new MainWindow.TestSetup())
            {
                string file = NewFile("devices.dyp");
                var project = new WyProject(WyProject.CreationParameter.DummyProject);
                // The project is saved before the window opens; the file is reloaded at the end to
                // check that OK saved the device into it.
                project.Save(file);
                // Searching before the window opens lets the grid offer the device.
                BusIni.SearchKnown("sim://dev-d");

                var form = new WyDevices(project);
                try
                {
                    form.Show();
                    Application.DoEvents();
                    var grid = BusIni.Find<DataGridView>(form, "grdDevices");
                    var ok = BusIni.Find<Button>(form, "btnOk");
                    // Adding a device gives one row, and a row without a sensor name keeps OK
                    // disabled.
                    BusIni.Find<Button>(form, "btnAddDevice").PerformClick();
                    Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                    Assert.False(ok.Enabled, "a sensor without a name can't be saved");

                    // the device chosen in the row's combo box, as the grid hands it on when the edit ends
                    DataGridViewCell cell = grid.Rows[0].Cells["device"];
                    cell.Value = "Incl D (angle)";
                    // Setting Value in code ends no edit, so the private CellEndEdit handler is
                    // invoked through reflection with the grid as sender. It must fill the name
                    // and URL cells from the chosen device.
                    typeof(WyDevices).GetMethod("grdDevices_CellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(form, new object[] { grid, new DataGridViewCellEventArgs(cell.ColumnIndex, 0) });
                    Assert.Equal("Incl D", grid.Rows[0].Cells["name"].Value);
                    Assert.Equal("sim://dev-d", grid.Rows[0].Cells["url"].Value);
                    Assert.True(ok.Enabled);
                    ok.PerformClick();
                    Assert.True(form.Ok);
                }
                finally
                {
                    // Closed and disposed even when an assertion fails, so no window stays open
                    // for the next test.
                    form.Close();
                    form.Dispose();
                }

                var loaded = new WyProject(file, false);
                // Loading starts a device search; the URL is read once it has ended.
                Assert.True(BusIni.Pump(() => !WyDal.Instance.SearchInProgress));
                Assert.Equal("sim://dev-d", loaded.SensorMapper.GetDeviceByName("Incl D").Url);
            }
        }

        [Fact]
        public void NeededSensorsAllowOkOnceASearchFindsTheirDevices()
        {
            using (new BusIni(Device("N", "sim://dev-n", "Incl N", "angle", "0.001")))
            using (new MainWindow.TestSetup())
            {
                var project = new WyProject(WyProject.CreationParameter.DummyProject);
                project.Save(NewFile("needed.dyp"));
                CSensor sensor = project.SensorMapper.AddSensor("Bow");
                sensor.AssignNewDevice("Incl N");
                // The sensor names a device no search has found yet, so it has no bus device and
                // OK starts disabled.
                Assert.Null(sensor.WyBusDevice);

                var form = new WyDevices(project, new List<CSensor> { sensor }, new List<CSensor> { sensor });
                try
                {
                    form.Show();
                    Application.DoEvents();
                    var ok = BusIni.Find<Button>(form, "btnOk");
                    Assert.False(ok.Enabled);

                    // A search run while the window is open must assign the found device, which
                    // gives the sensor its URL and enables OK.
                    WyDal.Instance.searchDevicesAsync(new List<string> { "sim://dev-n" }, null);
                    Assert.True(BusIni.Pump(() => ok.Enabled), "the found device was not assigned");
                    Assert.Equal("sim://dev-n", sensor.Url);
                    ok.PerformClick();
                    Assert.True(form.Ok);
                }
                finally
                {
                    form.Close();
                    form.Dispose();
                }
            }
        }

        private static WyDeviceSearchWizard Search(bool scan, byte from, byte to)
        {
            // The range is a global setting, so it holds the test's values only while the wizard
            // is created and shown, then goes back for other tests. The wizard is expected to take
            // the range during that time.
            byte oldFrom = WyDynamSettings.SearchRangeFrom, oldTo = WyDynamSettings.SearchRangeTo;
            WyDynamSettings.SearchRangeFrom = from;
            WyDynamSettings.SearchRangeTo = to;
            var wizard = new WyDeviceSearchWizard();
            try
            {
                wizard.Show();
                Application.DoEvents();
            }
            finally
            {
                WyDynamSettings.SearchRangeFrom = oldFrom;
                WyDynamSettings.SearchRangeTo = oldTo;
            }
            // scan picks the address-range scan, otherwise the known-device search. The search is
            // started but not awaited, so callers pump until the search button is enabled again
            // and close the wizard themselves.
            BusIni.Find<RadioButton>(wizard, scan ? "rbScan" : "rbKnown").Checked = true;
            BusIni.Find<Button>(wizard, "btnSearch").PerformClick();
            return wizard;
        }

        private static string[] Listed(WyDeviceSearchWizard wizard)
        {
            // Each listed device becomes its text plus the third column, which the assertions show
            // is the URL. The list is sorted so the order of finding doesn't matter.
            return BusIni.Find<ListView>(wizard, "lvDevices").Items.Cast<ListViewItem>()
                .Select(x => x.Text + " " + x.SubItems[2].Text).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void SearchWizardScansTheAddressRangeAndListsWhatItFound()
        {
            using (new BusIni(Device("A", "sim://scan-a", "Scan A", "angle", "0.1", "Address=3")
                              + Device("B", "sim://scan-b", "Scan B", "temperature", "20", "Address=9")
                              + Device("C", "sim://scan-c", "Scan C", "angle", "0.1", "Address=30")))
            {
                // Scanning addresses 2 to 10 reaches A at 3 and B at 9 but not C at 30, so only
                // those two are listed and the progress bar ends at 100.
                WyDeviceSearchWizard wizard = Search(true, 2, 10);
                try
                {
                    Assert.True(BusIni.Pump(() => BusIni.Find<Button>(wizard, "btnSearch").Enabled), "the scan did not end");
                    Assert.Equal(new[] { "Scan A sim://scan-a", "Scan B sim://scan-b" }, Listed(wizard));
                    Assert.Equal(100, BusIni.Find<ProgressBar>(wizard, "progressBar").Value);
                }
                finally
                {
                    wizard.Close();
                }
            }
        }

        [Fact]
        public void SearchWizardSearchesTheProjectsKnownDevices()
        {
            // Address 200 is outside the range 1 to 2 given to the wizard, so the device can only
            // be found as a known device of the active project.
            using (new BusIni(Device("K", "sim://known-w", "Known W", "angle", "0.1", "Address=200")))
            {
                var project = new WyProject(WyProject.CreationParameter.DummyProject);
                project.SensorMapper.AddSensor(new CSensor(WyDal.Instance.GetWyBusInstance(), null, "Known W", "Bow", "sim://known-w", ""));
                WyProject active = WyProject.ActiveProject;
                // The wizard searches the active project's devices, so the test project is made
                // active and the earlier one is restored in finally.
                WyProject.ActiveProject = project;
                WyDeviceSearchWizard wizard = null;
                try
                {
                    wizard = Search(false, 1, 2);
                    Assert.True(BusIni.Pump(() => BusIni.Find<Button>(wizard, "btnSearch").Enabled), "the search did not end");
                    Assert.Equal(new[] { "Known W sim://known-w" }, Listed(wizard));
                    // Finding the device must also link it to the project's sensor named Bow.
                    Assert.Equal("sim://known-w", project.SensorMapper.GetDeviceByName("Bow").WyBusDevice.URL);
                }
                finally
                {
                    wizard?.Close();
                    WyProject.ActiveProject = active;
                }
            }
        }

        [Fact]
        public void CancelledScanEndsEarlyWithoutTheDevicesItDidNotReach()
        {
            using (new BusIni(Device("F", "sim://scan-far", "Scan Far", "angle", "0.1", "Address=190")))
            {
                // A scan of 1 to 200 would reach the device at 190 only late, and it is cancelled
                // after about 300 ms.
                WyDeviceSearchWizard wizard = Search(true, 1, 200);
                try
                {
                    BusIni.Pump(() => false, 300);
                    BusIni.Find<Button>(wizard, "btnCancelSearch").PerformClick();
                    // After the cancel, the search button must return within 4 seconds, with
                    // nothing listed and a result text starting with "Search cancelled".
                    Assert.True(BusIni.Pump(() => BusIni.Find<Button>(wizard, "btnSearch").Enabled, 4000), "the scan went on");
                    Assert.Empty(Listed(wizard));
                    Assert.StartsWith("Search cancelled", BusIni.Find<Label>(wizard, "lblResult").Text);
                }
                finally
                {
                    wizard.Close();
                }
            }
        }

        [Fact]
        public void KnownSensorsAreSavedWithTheProjectAndFoundAgainOnLoad()
        {
            string devices = Device("K", "sim://known-k", "Incl K", "angle", "0.1");
            string file = NewFile("known.dyp");
            string id;
            using (new BusIni(devices))
            using (new MainWindow.TestSetup())
            {
                var project = new WyProject(WyProject.CreationParameter.DummyProject);
                // The search runs before AssignNewDevice, so this sensor, unlike the one in the
                // needed-sensors test, has a found device when the project is saved.
                BusIni.SearchKnown("sim://known-k");
                CSensor sensor = project.SensorMapper.AddSensor("Bow");
                sensor.AssignNewDevice("Incl K");
                sensor.Description = "port side";
                id = sensor.Id;
                // an element that has no sensor yet adds none on load
                project.Programs[0].AddElement(new WySensorTemperature(project.Programs[0]));
                project.Save(file);
            }
            // written anew, the file makes the bus forget what it had found
            using (new BusIni(devices))
            {
                // Loading searches for the file's known devices again. The one sensor must return
                // with its id, name, description and device URL, and the temperature element must
                // add no second entry.
                var loaded = new WyProject(file, false);
                Assert.True(BusIni.Pump(() => !WyDal.Instance.SearchInProgress));
                CSensor sensor = Assert.Single(loaded.SensorMapper.AvailableDevices);
                Assert.Equal(id, sensor.Id);
                Assert.Equal("Bow", sensor.Name);
                Assert.Equal("port side", sensor.Description);
                Assert.Equal("sim://known-k", sensor.WyBusDevice.URL);
            }
        }

        [Fact]
        public void SensorValuesFromTheBusReachTheProgramsExport()
        {
            using (new BusIni(Device("R", "sim://run-a", "Run A", "angle", "0.001;0.002;0.003")
                              + Device("T", "sim://run-t", "Run T", "temperature", "21.5;21.7")))
            {
                string file = NewFile("export.x");
                WyFilePath.ProjectDirectory = Path.GetDirectoryName(file);
                WyProgram program = new WyProject(WyProject.CreationParameter.DummyProject).Programs[0];
                BusIni.SearchKnown("sim://run-a", "sim://run-t");
                var angle = new WySensorAngle(program) { Device = program.SensorMapper.AddSensor("Bow") };
                angle.Device.AssignNewDevice("Run A");
                // a clone reads the same device
                Assert.Same(angle.Device, ((WySensorAngle)angle.Clone()).Device);
                var temperature = new WySensorTemperature(program) { Device = program.SensorMapper.AddSensor("Air") };
                temperature.Device.AssignNewDevice("Run T");
                // Samples every 100 ms, so the 2.5 second run leaves room for the more than five
                // rows checked below.
                var sampler = new WyStartStopSampler(program) { SamplingInterval = TimeSpan.FromMilliseconds(100) };
                var exporter = new WyDataExporter(program)
                {
                    DataExporterFileFormatType = WyDataExporterFileFormatType.Csv,
                    DataExportMode = WyDataExportMode.Continuous,
                    DataExporterFileHandlingMode = WyFileCreationHandling.AlwaysOverwrite,
                    DataExporterFilePath = new WyDataExporterFilePath(file),
                    SamplerElement = sampler,
                };
                program.AddElement(angle);
                program.AddElement(temperature);
                program.AddElement(sampler);
                sampler.AddInputElement(angle);
                sampler.AddInputElement(temperature);
                exporter.AddInputElement(angle);
                exporter.AddInputElement(temperature);
                program.AddElement(exporter);
                // another project's sensors listen on the bus too; each reading still reaches the program once
                new WyProject(WyProject.CreationParameter.DummyProject);
                var readings = new List<DateTime>();
                // Notes each temperature reading's timestamp; a repeated one would mean a reading
                // reached this program more than once.
                program.SensorMapper.OnUserTemperatureReceived += (device, value) => readings.Add(value.TimeStamp);

                using (var run = new DeviceRun())
                {
                    // DeviceRun starts the program, pumps messages for 2500 ms and terminates it
                    // before the window is disposed.
                    run.Run(program, 2500);
                }
                Assert.NotEmpty(readings);
                Assert.Equal(readings.Distinct().Count(), readings.Count);

                // The first six lines are skipped, and only lines with four semicolon fields and
                // both value columns filled are kept. Column 2 holds the angle and column 3 the
                // temperature, in the order the inputs were added.
                List<string[]> rows = File.ReadAllLines(Path.ChangeExtension(file, ".csv")).Skip(6)
                    .Select(x => x.Split(';')).Where(x => x.Length == 4 && x[2] != "" && x[3] != "").ToList();
                Assert.True(rows.Count > 5, "rows: " + rows.Count);
                // the sampler averages what the devices reported within each of its intervals
                var angles = rows.Select(x => double.Parse(x[2], CultureInfo.InvariantCulture)).ToList();
                // More than one distinct angle shows the changing device values reached the
                // export. Each average must lie between the lowest and highest reported value,
                // 0.001 and 0.003, within 1e-9.
                Assert.True(angles.Distinct().Count() > 1);
                Assert.All(angles, x => Assert.InRange(x, 0.001 - 1e-9, 0.003 + 1e-9));
                // Temperatures must stay between 21.5 and 21.7, with no tolerance.
                Assert.All(rows, x => Assert.InRange(double.Parse(x[3], CultureInfo.InvariantCulture), 21.5, 21.7));
            }
        }

        [Fact]
        public void ReversalMeasurementWritesTheMeanOfPositionsAAndBAsNewZeroOffset()
        {
            // reported angles are the values less the device's offset: 0.003 in position A, -0.001 in position B
            using (new BusIni(Device("V", "sim://rev-v", "Rev V", "angle", "0.0035;-0.0005", "HasAbsoluteOffset=true\nAbsoluteOffset=0.0005")))
            {
                WyProgram program = new WyProject(WyProject.CreationParameter.DummyProject).Programs[0];
                BusIni.SearchKnown("sim://rev-v");
                CSensor sensor = program.SensorMapper.AddSensor("Bow");
                sensor.AssignNewDevice("Rev V");
                WyBusValue last = null;
                CSensor.OnAngleReceived listener = (s, value) => last = value;
                sensor.registerAngleReceived(listener);
                // Angle measuring on this sensor must start with a 20 ms interval; finally stops
                // it.
                Assert.True(WyDal.Instance.StartMeasuring(WyBusValueType.angle, new List<CSensor> { sensor }, TimeSpan.FromMilliseconds(20)));
                var form = new WyReversalMeasurementForm(program, new List<CSensor> { sensor });
                try
                {
                    form.Show();
                    // The form shows the one sensor as a single grid row.
                    Assert.True(BusIni.Pump(() => BusIni.Find<DataGridView>(form, "dataGridView").Rows.Count == 1));
                    // the values are read the way the sensor mapper's sampling thread reads them
                    Assert.True(BusIni.Pump(() => { sensor.readValueFromDLL(); return last != null && Math.Abs(last.Value - 0.003) < 1e-12; }));
                    // Position A is read once the sensor reports 0.003, and position B once the
                    // device has moved on to -0.001.
                    BusIni.Find<Button>(form, "btnReadAllA").PerformClick();
                    Assert.True(BusIni.Pump(() => { sensor.readValueFromDLL(); return Math.Abs(last.Value + 0.001) < 1e-12; }));
                    BusIni.Find<Button>(form, "btnReadAllB").PerformClick();
                    BusIni.Find<Button>(form, "btnWriteSelectedOffset").PerformClick();

                    // 0.0015 is the mean of the raw values 0.0035 and -0.0005. It also equals the
                    // mean of the reported 0.003 and -0.001, which is 0.001, plus the old offset
                    // 0.0005.
                    Assert.Equal(0.0015, sensor.AbsoluteZeroOffset, 12);
                    BusIni.Find<Button>(form, "btnOk").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                finally
                {
                    // Measuring is stopped and the listener removed before the form closes, so
                    // neither outlasts the test.
                    WyDal.Instance.StopMeasuring();
                    sensor.deregisterAngleReceived(listener);
                    form.Close();
                }
            }
        }
    }

    public class LicenceTests
    {
        [Fact]
        public void WithoutDongleAndBusLicenceTheLicenceIsRefused()
        {
            // With no dongle detected, the licence built on the bus instance grants neither flag,
            // and the licence dialog reports no copy protection.
            var licence = new WyLicence(WyDal.Instance.GetWyBusInstance());

            Assert.False(licence.UserHasLicence(WyLicenceFlag.LordaNor));
            Assert.False(licence.UserHasLicence(WyLicenceFlag.CalsariaChart));
            Assert.False(WyLicence.DinkeyDonglePro.DongleDetected);
            using (var dialog = new WySelectLicence(WySelectLicence.ProgramType.LordaNor, WyLicence.CopyProtectionType.None))
            {
                Assert.Equal(WyLicence.CopyProtectionType.None, dialog.GetCurrentCopyProtection());
            }
        }
    }
}
