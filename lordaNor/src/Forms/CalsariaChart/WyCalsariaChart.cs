/*
 * The main window of calsariaCHART, the simple chart tool that is started on its own from the
 * command line (-wc) or from lordaNor's Quick config > Simple setup. It edits and runs one
 * measuring program kept in a configuration file of the project format: the sensors picked from
 * the bus's devices feed a start/stop sampler, whose values a chart shows and a data exporter
 * writes. The sampler's times are set with the two timing controls, the exporter with the property
 * editor. Start runs the program only with a calsariaCHART licence. The configuration is the active
 * project while the window is open and is saved when it closes; opened from lordaNor, lordaNor's
 * project is the active one again afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms.Editor.Editors;
using lordaNor.Resources;
using lordaNor.Security;
using lordaNor.WyBus;

namespace lordaNor.Forms.CalsariaChart
{
    /// <summary>
    /// Every handler works on one project, its first program and three elements of that program,
    /// all held in fields. The constructor records the project that was active before, then loads
    /// the configuration, and only then builds the two timing controls, because both are bound to
    /// the sampler that loading finds or creates. Checking a device in the list adds one sensor
    /// element and wires it into the sampler, chart and exporter, while unchecking removes every
    /// sensor element bound to that device. Start and Terminate call the base window first and then
    /// switch the buttons and setup panel through SetRunning, so the setup can't be edited while a
    /// program runs.
    /// </summary>
    internal class WyCalsariaChart : WyMainFormBase
    {
        /// <summary>
        /// configuration file used when none is given
        /// </summary>
        public static string DefaultConfigFilePath
        {
            // The path is rebuilt on each read from the projects folder and a fixed file name.
            get { return Path.Combine(WyConst.DynamProjectsFolder, "calsariaCHART.dyp"); }
        }

        private readonly WyProject _previousActiveProject;
        private WyProject _project;
        private WyStartStopSampler _sampler;
        private WyChart _chart;
        private WyDataExporter _dataExporter;
        /// <summary>
        /// True while LoadSensorList fills the list, so that listSensors_ItemCheck ignores the
        /// checks SetItemChecked raises instead of adding sensors a second time; it starts true, so
        /// checks made before the first load are ignored as well.
        /// </summary>
        private bool _isSetup = true;

        /// <summary>
        /// configuration file the window loads and saves
        /// </summary>
        public string ConfigFilePath { get; private set; }

        /// <summary>
        /// true when the tool runs as its own application rather than from lordaNor
        /// </summary>
        public bool StandAlone { get; private set; }

        /// <summary>
        /// true when the chart program is to start as soon as the window is shown
        /// </summary>
        public bool Autostart { get; private set; }

        /// <summary>
        /// the measuring program of the configuration
        /// </summary>
        public WyProgram Program { get; private set; }

        public WyCalsariaChart(string configFilePath, bool standAlone, bool autostart)
        {
            // a plain -wc hands an empty path
            ConfigFilePath = string.IsNullOrEmpty(configFilePath) ? DefaultConfigFilePath : configFilePath;
            StandAlone = standAlone;
            Autostart = autostart;

            InitializeComponent();
            Text = Strings.ApplicationName_calsariaCHART;
            SetupPersistWindowState("CalsariaChart", false);

            // Events from the bus layer are dispatched through the dispatcher of the thread that
            // builds this window.
            WyDal.Instance.EventDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Read before LoadConfiguration, which makes the loaded configuration the active
            // project, so that OnFormClosed can bring the earlier one back.
            _previousActiveProject = WyProject.ActiveProject;
            LoadConfiguration();

            // Both controls need _sampler, which LoadConfiguration has just found or created.
            groupStartStop.Controls.Add(new WyStartStopEditorControl(_sampler) { Dock = DockStyle.Fill });
            groupActiveInactive.Controls.Add(new WyActiveInactiveEditorControl(_sampler) { Dock = DockStyle.Fill });
            LoadSensorList();
            // The window opens in setup state, with Start enabled and Stop disabled.
            SetRunning(false);
        }

        /// <summary>
        /// Loads the configuration file, or a new configuration saved there when there is none, and
        /// finds the sampler, chart and data exporter of its first program, adding those missing.
        /// </summary>
        private void LoadConfiguration()
        {
            bool exists = File.Exists(ConfigFilePath);
            // A null path gives a new configuration, which is saved to ConfigFilePath at the end
            // of this method.
            WyProject.LoadActive(exists ? ConfigFilePath : null);
            _project = WyProject.ActiveProject;

            if (_project.Programs.Count == 0)
            {
                _project.AddProgram();
            }
            Program = _project.Programs[0];

            _sampler = Program.SamplerElements.OfType<WyStartStopSampler>().FirstOrDefault();
            if (_sampler == null)
            {
                _sampler = new WyStartStopSampler(Program);
                Program.AddElement(_sampler);
            }
            // the start/stop control shows both times
            _sampler.StartStopTime.IsEnabled = true;

            _chart = Program.OutputElements.OfType<WyChart>().FirstOrDefault();
            if (_chart == null)
            {
                // A chart created here reads from the found or created sampler, while an existing
                // chart keeps whatever sampler it already has; the same holds for the exporter
                // below.
                _chart = new WyChart(Program) { SamplerElement = _sampler };
                Program.AddElement(_chart);
            }

            _dataExporter = Program.OutputElements.OfType<WyDataExporter>().FirstOrDefault();
            if (_dataExporter == null)
            {
                _dataExporter = new WyDataExporter(Program) { SamplerElement = _sampler };
                Program.AddElement(_dataExporter);
            }

            // An existing file isn't written here; it is saved again only when the window closes.
            if (!exists)
            {
                _project.Save(ConfigFilePath);
            }
        }

        /// <summary>
        /// Lists the configuration's sensor devices, those used by the program checked.
        /// </summary>
        private void LoadSensorList()
        {
            _isSetup = true;
            listSensors.Items.Clear();
            foreach (CSensor device in _project.SensorMapper.AvailableDevices)
            {
                int index = listSensors.Items.Add(new WySelectSensorControl.ListBoxItem(device));
                // A device is checked when any sensor element of the program is bound to it, so a
                // device with two sensor elements still shows a single checked item.
                listSensors.SetItemChecked(index, Program.InputElements.OfType<WySensor>().Any(s => s.Device == device));
            }
            _isSetup = false;
        }

        private void listSensors_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_isSetup) return;

            CSensor device = ((WySelectSensorControl.ListBoxItem)listSensors.Items[e.Index]).Sensor;
            if (e.NewValue == CheckState.Checked)
            {
                // Only the type name "temperature" gives a temperature sensor; every other device
                // becomes an angle sensor.
                WySensor sensor = device.TypeName == "temperature" ? (WySensor)new WySensorTemperature(Program) : new WySensorAngle(Program);
                sensor.Device = device;
                Program.AddElement(sensor);
                // The new sensor is added to the sampler, the chart and the exporter, so it is
                // sampled, shown and written.
                _sampler.AddInputElement(sensor);
                _chart.AddInputElement(sensor);
                _dataExporter.AddInputElement(sensor);
            }
            else
            {
                // ToList copies the matches first, so the loop doesn't walk a collection that
                // RemoveElement may change.
                foreach (WySensor sensor in Program.InputElements.OfType<WySensor>().Where(s => s.Device == device).ToList())
                {
                    Program.RemoveElement(sensor);
                }
            }
        }

        private void btnDevices_Click(object sender, EventArgs e)
        {
            using (var devicesForm = new WyDevices(_project))
            {
                devicesForm.ShowDialog(this);
            }
            // The list is rebuilt after the dialog closes, because the dialog can change the
            // project's available devices.
            LoadSensorList();
        }

        private void btnExportSettings_Click(object sender, EventArgs e)
        {
            using (var editor = new WyPropertyEditorForm(_dataExporter))
            {
                editor.ShowDialog(this);
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            WyLicence licence = new WyLicence(WyDal.Instance.GetWyBusInstance());
            // Checked on every start, including the automatic one from OnShown; without the
            // licence nothing starts and the buttons stay in setup state.
            if (!licence.UserHasLicence(WyLicenceFlag.CalsariaChart))
            {
                MessageBox.Show(this, Strings.Licence_Status_NoLicence, Strings.Licence_Info,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Start(Program, true);
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Terminate's override puts the buttons back into setup state after the program has
            // stopped.
            Stop();
            Terminate();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            WyHelp.Show(WyHelp.TopicCalsariaChart);
        }

        public override bool Start(WyProgram program, bool devicesDialogEnabled)
        {
            // When the base start fails, the buttons stay in setup state, so the user can change
            // the setup and try again.
            if (!base.Start(program, devicesDialogEnabled))
            {
                return false;
            }
            SetRunning(true);
            return true;
        }

        public override void Terminate()
        {
            base.Terminate();
            SetRunning(false);
        }

        private void SetRunning(bool running)
        {
            btnStart.Enabled = !running;
            btnStop.Enabled = running;
            panelSetup.Enabled = !running;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Autostart)
            {
                // Going through the click handler means an autostart needs the licence too.
                btnStart_Click(this, EventArgs.Empty);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // When closing is cancelled by the base handler, the program isn't terminated and
            // nothing is saved.
            if (e.Cancel) return;

            // Terminate runs first, so a running program is ended before the configuration is
            // written to ConfigFilePath.
            Terminate();
            _project.Save(ConfigFilePath);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // When the tool runs on its own, no earlier project has to become active again, so the
            // loaded one stays active.
            if (!StandAlone)
            {
                WyProject.ActiveProject = _previousActiveProject;
            }
            base.OnFormClosed(e);
        }

        protected override void SearchStarted()
        {
            //nothing todo
        }

        protected override void searchDone()
        {
            //nothing todo
        }

        private System.Windows.Forms.Panel panelSetup;
        private System.Windows.Forms.GroupBox groupSensors;
        private System.Windows.Forms.CheckedListBox listSensors;
        private System.Windows.Forms.Button btnDevices;
        private System.Windows.Forms.Panel panelSampler;
        private System.Windows.Forms.GroupBox groupStartStop;
        private System.Windows.Forms.GroupBox groupActiveInactive;
        private System.Windows.Forms.GroupBox groupExport;
        private System.Windows.Forms.Button btnExportSettings;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnHelp;

        /// <summary>
        /// The setup panel fills the window above the bottom button bar; inside it, the sampler
        /// panel is docked to the right at a fixed width of 240 and the sensor group fills what
        /// remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelSetup = new System.Windows.Forms.Panel();
            this.groupSensors = new System.Windows.Forms.GroupBox();
            this.listSensors = new System.Windows.Forms.CheckedListBox();
            this.btnDevices = new System.Windows.Forms.Button();
            this.panelSampler = new System.Windows.Forms.Panel();
            this.groupStartStop = new System.Windows.Forms.GroupBox();
            this.groupActiveInactive = new System.Windows.Forms.GroupBox();
            this.groupExport = new System.Windows.Forms.GroupBox();
            this.btnExportSettings = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.panelSetup.SuspendLayout();
            this.groupSensors.SuspendLayout();
            this.panelSampler.SuspendLayout();
            this.groupExport.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSetup
            // 
            this.panelSetup.Controls.Add(this.groupSensors);
            this.panelSetup.Controls.Add(this.panelSampler);
            this.panelSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSetup.Name = "panelSetup";
            this.panelSetup.Padding = new System.Windows.Forms.Padding(4);
            // 
            // groupSensors
            // 
            this.groupSensors.Controls.Add(this.listSensors);
            this.groupSensors.Controls.Add(this.btnDevices);
            this.groupSensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupSensors.Name = "groupSensors";
            this.groupSensors.Text = "Sensors";
            // 
            // listSensors
            // 
            this.listSensors.CheckOnClick = true;
            this.listSensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listSensors.FormattingEnabled = true;
            this.listSensors.IntegralHeight = false;
            this.listSensors.Name = "listSensors";
            this.listSensors.TabIndex = 0;
            this.listSensors.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listSensors_ItemCheck);
            // 
            // btnDevices
            // 
            this.btnDevices.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnDevices.Image = lordaNor.Properties.Resources.elementSensor;
            this.btnDevices.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDevices.Name = "btnDevices";
            this.btnDevices.Size = new System.Drawing.Size(75, 26);
            this.btnDevices.TabIndex = 1;
            this.btnDevices.Text = "Devices...";
            this.btnDevices.UseVisualStyleBackColor = true;
            this.btnDevices.Click += new System.EventHandler(this.btnDevices_Click);
            // 
            // panelSampler
            // 
            this.panelSampler.Controls.Add(this.groupExport);
            this.panelSampler.Controls.Add(this.groupActiveInactive);
            this.panelSampler.Controls.Add(this.groupStartStop);
            this.panelSampler.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelSampler.Name = "panelSampler";
            this.panelSampler.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.panelSampler.Size = new System.Drawing.Size(240, 0);
            // 
            // groupStartStop
            // 
            this.groupStartStop.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupStartStop.Name = "groupStartStop";
            this.groupStartStop.Size = new System.Drawing.Size(0, 90);
            this.groupStartStop.Text = "Start / stop time";
            // 
            // groupActiveInactive
            // 
            this.groupActiveInactive.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupActiveInactive.Name = "groupActiveInactive";
            this.groupActiveInactive.Size = new System.Drawing.Size(0, 80);
            this.groupActiveInactive.Text = "Active / inactive time";
            // 
            // groupExport
            // 
            this.groupExport.Controls.Add(this.btnExportSettings);
            this.groupExport.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupExport.Name = "groupExport";
            this.groupExport.Size = new System.Drawing.Size(0, 56);
            this.groupExport.Text = "Data export";
            // 
            // btnExportSettings
            // 
            this.btnExportSettings.Location = new System.Drawing.Point(8, 20);
            this.btnExportSettings.Name = "btnExportSettings";
            this.btnExportSettings.Size = new System.Drawing.Size(120, 26);
            this.btnExportSettings.TabIndex = 0;
            this.btnExportSettings.Text = "Settings...";
            this.btnExportSettings.UseVisualStyleBackColor = true;
            this.btnExportSettings.Click += new System.EventHandler(this.btnExportSettings_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnStart);
            this.panelButtons.Controls.Add(this.btnStop);
            this.panelButtons.Controls.Add(this.btnHelp);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(520, 42);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(8, 8);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(90, 26);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(104, 8);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(90, 26);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnHelp.Location = new System.Drawing.Point(422, 8);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(90, 26);
            this.btnHelp.TabIndex = 2;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // WyCalsariaChart
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(520, 320);
            this.Controls.Add(this.panelSetup);
            this.Controls.Add(this.panelButtons);
            this.Icon = lordaNor.Properties.Resources.calsaria_chart_logo;
            this.MinimumSize = new System.Drawing.Size(420, 300);
            this.Name = "WyCalsariaChart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panelSetup.ResumeLayout(false);
            this.groupSensors.ResumeLayout(false);
            this.panelSampler.ResumeLayout(false);
            this.groupExport.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
