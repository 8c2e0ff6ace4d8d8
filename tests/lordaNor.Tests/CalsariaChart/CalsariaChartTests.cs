/*
 * Drives the calsariaCHART window end to end. One test fakes two bus devices through the bus's ini
 * file and saves a project that maps them. It lets the form find the devices, checks both sensors
 * and starts the program directly, then reads back the chart points, the VSDB export and the saved
 * configuration. The other test opens the form without a licence and checks that starting, by
 * autostart or by the start button, only shows the licence message. Both tests block with Pump,
 * which keeps the message loop running so the form's UI-thread work can proceed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Calsaria.Support.Units;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Forms.CalsariaChart;
using lordaNor.Resources;
using lordaNor.WyBus;
using Xunit;

namespace lordaNor.Tests.CalsariaChart
{
    public class CalsariaChartTests
    {
        /// <summary>
        /// TestBus writes this name and URL into the ini file, and the project's sensors use the
        /// same strings, so the device search can match them.
        /// </summary>
        private const string DeviceName = "calsariaCHART test";
        private const string DeviceUrl = "sim://calsariachart-test";
        /// <summary>
        /// The angle the simulated device reports; the VSDB export must hold it to nine decimal
        /// places.
        /// </summary>
        private const double DeviceValue = 0.0125;
        private const string TemperatureName = "calsariaCHART temperature";
        /// <summary>
        /// Celsius value written to the ini file; the export is compared against its Kelvin value.
        /// </summary>
        private const double Temperature = 21.5;

        [Fact]
        public void RunBehindTheLicenceCheckChartsAndExportsTheSensorValues()
        {
            string folder = NewFolder();
            string configFile = Path.Combine(folder, "chart.dyp");
            string exportFile = Path.Combine(folder, "export.vsdb");
            // TestBus is the outer using, so the ini file is put back only after the form and the
            // test setup are gone.
            using (new TestBus())
            using (new MainWindow.TestSetup())
            {
                // a configuration that knows the bus device
                var project = new WyProject(WyProject.CreationParameter.DummyProject);
                project.SensorMapper.AddSensor(new CSensor(WyDal.Instance.GetWyBusInstance(), null, DeviceName, DeviceName, DeviceUrl, ""));
                project.SensorMapper.AddSensor(new CSensor(WyDal.Instance.GetWyBusInstance(), null, TemperatureName, TemperatureName, DeviceUrl + "-temperature", ""));
                // Saving first lets the form open the project from configFile.
                project.Save(configFile);

                using (var form = new WyCalsariaChart(configFile, false, false))
                {
                    form.Show();
                    // Opening the form starts a device search, and the sensor list is read only
                    // after it ends.
                    Assert.True(Pump(() => !WyDal.Instance.SearchInProgress), "device search");

                    // the user picks the inclination and the temperature sensor and the export file
                    var sensors = (CheckedListBox)form.Controls.Find("listSensors", true).Single();
                    // One item per sensor added to the project; both are checked, so the chart
                    // gets an angle line and a temperature line.
                    Assert.Equal(2, sensors.Items.Count);
                    sensors.SetItemChecked(0, true);
                    sensors.SetItemChecked(1, true);
                    var exporter = form.Program.OutputElements.OfType<WyDataExporter>().Single();
                    exporter.DataExporterFileFormatType = WyDataExporterFileFormatType.Vsdb;
                    exporter.DataExporterFileHandlingMode = WyFileCreationHandling.AlwaysOverwrite;
                    // The path ends in ".x" while the test waits for export.vsdb, so the exporter
                    // is expected to use the VSDB extension.
                    exporter.DataExporterFilePath = new WyDataExporterFilePath(Path.Combine(folder, "export.x"));

                    // what the form does once the licence check has passed
                    Assert.True(form.Start(form.Program, false));
                    Assert.True(Pump(() => form.Program.ProgramState == WyProgramState.Running, 20000), "program did not start");
                    foreach (var line in form.Program.OutputElements.OfType<WyChart>().Single().LineItems)
                    {
                        // Each chart line needs more than two points and a last point whose Y is a
                        // number; the message names the input type and the point count.
                        Assert.True(Pump(() => line.Points.Count > 2 && !double.IsNaN(line.Points[line.Points.Count - 1].Y)), line.InputElement.GetType().Name + " chart points: " + line.Points.Count);
                    }
                    Assert.True(Pump(() => File.Exists(exportFile)), "no export file");

                    form.Close();
                    // Closing the form alone must bring the program to Terminated.
                    Assert.Equal(WyProgramState.Terminated, form.Program.ProgramState);
                }
            }

            // The export is read after both usings end, when the program has stopped and the ini
            // file is back.
            WyVsdbDatabase db = WyVsdbDatabase.CreateDatabaseForReading(exportFile);
            WyVsdbMeasurementConfiguration config = db.GetMeasurementConfigurations().Single();
            Assert.Equal(2, config.InputElements.Count);
            // Expected values in input order: the raw angle, and the temperature as ToKelvin
            // converts it.
            double[] expected = { DeviceValue, TemperatureUnit.Celsius.ToKelvin(Temperature) };
            for (int i = 0; i < 2; i++)
            {
                using (var reader = db.GetContinuousAngleDataReader(config.InputElements[i].Id))
                {
                    Assert.True(reader.Read(), "no values exported");
                    Assert.Equal(expected[i], new WyAngleData(reader, WyValueType.Angle).Value, 9);
                }
            }

            // the configuration was saved with the picked sensors
            var saved = new WyProject(configFile, false).Programs.Single();
            // Reloading checks that the picked sensors were written into configFile, one as angle
            // and one as temperature element.
            Assert.Equal(DeviceName, saved.InputElements.OfType<WySensorAngle>().Single().Device.Name);
            Assert.Equal(TemperatureName, saved.InputElements.OfType<WySensorTemperature>().Single().Device.Name);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithoutLicenceStartIsRefused(bool autostart)
        {
            string configFile = Path.Combine(NewFolder(), "chart.dyp");
            string shownCaption = null;
            using (new MainWindow.TestSetup()) // a new configuration is saved into the recent projects
            using (var closer = new System.Windows.Forms.Timer { Interval = 50 })
            using (var form = new WyCalsariaChart(configFile, false, autostart))
            {
                // closes any message box the start shows, noting its caption
                closer.Tick += (sender, e) =>
                {
                    // Ticks keep arriving while a modal box runs its own message loop, and
                    // matching on the type name finds the box among the open forms.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                    if (box == null) return;
                    shownCaption = box.Text;
                    box.Close();
                };
                closer.Start();

                form.Show();
                // Processes one round of messages so the form has finished showing before the
                // start button is clicked.
                Application.DoEvents();
                if (!autostart)
                {
                    ((Button)form.Controls.Find("btnStart", true).Single()).PerformClick();
                }

                Assert.True(Pump(() => shownCaption != null), "no message shown");
                Assert.Equal(Strings.Licence_Info, shownCaption);
                // The refused start must leave the program terminated and no CurrentDynamButton
                // set.
                Assert.Equal(WyProgramState.Terminated, form.Program.ProgramState);
                Assert.Null(form.CurrentDynamButton);
                form.Close();
            }
        }

        private static string NewFolder()
        {
            // A new GUID-named folder under the temp path, so no two tests share files.
            string folder = Path.Combine(Path.GetTempPath(), "lordaNorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Checks the condition first, and returns true at once if it already holds. Otherwise it
        /// returns false after timeoutMs; between checks it processes window messages and sleeps 10
        /// ms, so timers and UI-thread work can run.
        /// </summary>
        private static bool Pump(Func<bool> until, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Adds the test's device to the bus's ini file, at the path the program hands the bus, and
        /// puts the file back afterwards.
        /// </summary>
        private sealed class TestBus : IDisposable
        {
            private readonly string _iniFile;
            private readonly string _oldText;

            public TestBus()
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(typeof(WyDal).Assembly.Location);
                // Built from CommonApplicationData, the company and product name of WyDal's
                // assembly, then config\wyBus.ini, with backslashes turned into the platform's
                // separator.
                _iniFile = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + fvi.CompanyName + "\\" +
                            fvi.ProductName + "\\config\\wyBus.ini").Replace('\\', Path.DirectorySeparatorChar);
                // Null when there was no file, so Dispose deletes it instead of restoring it.
                _oldText = File.Exists(_iniFile) ? File.ReadAllText(_iniFile) : null;
                Directory.CreateDirectory(Path.GetDirectoryName(_iniFile));
                // Both sections are appended to the old text, and a null old text adds nothing.
                // Values use the invariant culture, so the decimal point doesn't depend on the
                // machine.
                File.WriteAllText(_iniFile, _oldText + $"\n[CalsariaChartTest]\nUrl={DeviceUrl}\nName={DeviceName}\nType=angle\nValues={DeviceValue.ToString(System.Globalization.CultureInfo.InvariantCulture)}\n" +
                    $"[CalsariaChartTemperature]\nUrl={DeviceUrl}-temperature\nName={TemperatureName}\nType=temperature\nValues={Temperature.ToString(System.Globalization.CultureInfo.InvariantCulture)}\n");
            }

            public void Dispose()
            {
                if (_oldText == null) File.Delete(_iniFile);
                else File.WriteAllText(_iniFile, _oldText);
            }
        }
    }
}
