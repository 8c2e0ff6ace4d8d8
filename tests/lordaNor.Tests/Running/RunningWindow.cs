using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Forms;
using lordaNor.WyBus;
using Xunit;

namespace lordaNor.Tests.Running
{
    /// <summary>
    /// The tests of this area run one after another and alone: they share the bus, the active project
    /// and the bus file.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class RunningCollection : ICollectionFixture<RunningBus>
    {
        public const string Name = "Running";
    }

    /// <summary>
    /// Adds the test's sensor to the bus file at the path the data layer hands the bus, for as long as
    /// the tests run; the bus reads the file again when a project asks for its devices.
    /// </summary>
    public sealed class RunningBus : IDisposable
    {
        public const double SensorValue = 0.0025;

        private readonly string _iniPath;
        private readonly string _saved;

        public RunningBus()
        {
            var version = FileVersionInfo.GetVersionInfo(typeof(WyDal).Assembly.Location);
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + version.CompanyName + "\\" + version.ProductName + "\\config\\";
            folder = folder.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(folder);
            _iniPath = Path.Combine(folder, "wyBus.ini");
            _saved = File.Exists(_iniPath) ? File.ReadAllText(_iniPath) : null;
            File.WriteAllText(_iniPath, _saved + "\n[RunningTestSensor]\nUrl=tcp://running-sensor.test\nName=Running Sensor\nType=angle\nValues=0.0025;0.0025\n");
        }

        public void Dispose()
        {
            if (_saved == null) File.Delete(_iniPath);
            else File.WriteAllText(_iniPath, _saved);
        }
    }

    /// <summary>
    /// The main window with a project written by the test; its first program is started as the
    /// window does once the licence is checked (WyMainForm.Start).
    /// </summary>
    internal sealed class RunningWindow : IDisposable
    {
        public const string Device = "<devices><device sensorId=\"run-1\" name=\"Running Sensor\" deviceName=\"Running Sensor\" description=\"\" url=\"tcp://running-sensor.test\" /></devices>";
        public const string Sensor = "<sensor id=\"1\" name=\"Running Sensor\" sensorId=\"run-1\" reversalMeasurement=\"false\" />";

        private readonly string _path = Path.Combine(Path.GetTempPath(), "running-" + Guid.NewGuid().ToString("N") + ".dyp");
        private readonly MainWindow.TestSetup _settings = new MainWindow.TestSetup();

        public WyMainForm Form { get; }
        public WyProgram Program { get; }
        public WyDynamButton Pane => Program.DynamButton;
        public List<string> Messages { get; } = new List<string>();

        public RunningWindow(string devices, string inputs, string samplers, string outputs)
        {
            File.WriteAllText(_path, "<dynamProject name=\"run\" description=\"\" dypVersion=\"8\">" + devices +
                "<program id=\"0\" name=\"Run\" description=\"\"><elements><inputElements>" + inputs +
                "</inputElements><samplerElements>" + samplers + "</samplerElements><outputElements>" + outputs +
                "</outputElements></elements></program></dynamProject>");
            Form = new WyMainForm(_path, null);
            Form.Show();
            Program = WyProject.ActiveProject.Programs[0];
        }

        public static string Sampler(string inputIds, string attributes = "")
        {
            return "<sampler id=\"10\" name=\"Sampler\" isEnabled=\"true\" samplingIntervall=\"2000000\" " + attributes + ">" +
                string.Concat(inputIds.Split(',').Select(id => "<inputElement id=\"" + id + "\" />")) + "</sampler>";
        }

        /// <summary>Starts the program and waits until it runs; the titles of message boxes met on the way are kept, the boxes closed.</summary>
        public bool Start()
        {
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Modal).ToList())
                    {
                        Messages.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                Assert.True(Form.Start(Program, false));
                return Pump(() => Program.ProgramState == WyProgramState.Running || Form.CurrentDynamButton == null, 15000)
                    && Program.ProgramState == WyProgramState.Running;
            }
        }

        public bool ButtonVisible(string name)
        {
            return Pane.Controls.Find(name, true).Single().Visible;
        }

        public static bool Pump(Func<bool> until, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public void Dispose()
        {
            if (Program.ProgramState != WyProgramState.Terminated) Form.Terminate();
            if (WyProject.ActiveProject.ProgramChanged) WyProject.ActiveProject.Save();
            Form.Close();
            Form.Dispose();
            File.Delete(_path);
            _settings.Dispose();
        }
    }
}
