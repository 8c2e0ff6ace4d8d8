/*
 * Turns the names of two angle sensors, a measuring filter time, a sampling interval and an angle
 * display preset into a project file. CreateProject writes the embedded 2D template to the chosen
 * path, opens it and binds the template's elements 2 to 6 to these values. It then replaces the
 * placeholder tags in the text elements and the program description, and saves over the same path.
 * Back returns the wizard to its first page, while Done and Cancel close it with OK or Cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Forms.Torleren
{
    /// <summary>
    /// second page of the TorleRen wizard for one 2D sensor: its two axes (x gives pitch, y roll),
    /// the measuring filter and the sampling interval, patched into the 2D template
    /// </summary>
    internal class WyTorlerenWizardPage2_2D : WyTorlerenWizardPage2Base
    {
        private TableLayoutPanel tableLayoutPanel;
        private Label labelSensorX;
        private TextBox tbSensorX;
        private Label labelSensorY;
        private TextBox tbSensorY;
        private Label labelDurationMeasurement;
        private Calsaria.Support.Controls.TimeUnitTextBox tstbMeasurement;
        private Label labelSamplingInterval;
        private Calsaria.Support.Controls.TimeUnitTextBox timeSamplingInterval;
        private Label labelDisplayUnit;
        private ComboBox cbDisplayUnit;
        private Panel panelButtons;
        private Button btnBack;
        private Button btnDone;
        private Button btnCancel;

        public string SensorXName => tbSensorX.Text;

        public string SensorYName => tbSensorY.Text;

        /// <summary>
        /// Defaults to 3 min: the designer sets 1,800,000,000 ticks, which at 100 ns per tick is
        /// 180 s. SamplingInterval's 1,000,000 ticks likewise give 100 ms.
        /// </summary>
        public TimeSpan MeasurementFilter => tstbMeasurement.Time.TimeSpan;

        public TimeSpan SamplingInterval => timeSamplingInterval.Time.TimeSpan;

        /// <summary>
        /// Null when no item is selected or the item is not a preset; the constructor selects the
        /// first one.
        /// </summary>
        public WyDynamAngleFormatPreset AngleFormat => cbDisplayUnit.SelectedItem as WyDynamAngleFormatPreset;

        public WyTorlerenWizardPage2_2D(WyTorlerenWizard wizard, WyTorlerenWizardPage1 page1)
            : base(wizard, page1)
        {
            InitializeComponent();
            cbDisplayUnit.Items.AddRange(WyAngleFormat.AngleFormatPresets.ToArray());
            cbDisplayUnit.SelectedIndex = 0;
        }

        public override void CreateProject(string filePath)
        {
            // Overwrites any existing file at the path; the project is loaded from these bytes and
            // saved back over them at the end.
            File.WriteAllBytes(filePath, Properties.Resources.TORLEREN_Template_2D);

            WyProject project = new WyProject(filePath, true);
            project.Description = string.Format(project.Description, DateTime.Now.ToString());
            project.AngleFormatPreset = AngleFormat;

            WyProgram prg = project.Programs[0];
            prg.SensorMapper.Reset();
            // The template must hold an angle sensor at ids 2 and 3, a moving average at 4 and 5
            // and a start-stop sampler at 6; with another type, as yields null and the assignments
            // below throw.
            WySensorAngle sensorX = prg.GetInputElementById(2) as WySensorAngle;
            WySensorAngle sensorY = prg.GetInputElementById(3) as WySensorAngle;
            WyMovingAverage averageX = prg.GetInputElementById(4) as WyMovingAverage;
            WyMovingAverage averageY = prg.GetInputElementById(5) as WyMovingAverage;
            WyStartStopSampler sampler = prg.GetSamplerElementById(6) as WyStartStopSampler;
            // Formatted before the tag loop, so braces in sensor names inserted later are never
            // read as format items.
            prg.ProgramDescription = string.Format(prg.ProgramDescription, WyConst.TicksToTimeString(SamplingInterval));
            // The element is bound to the id the mapper returns; the typed name itself reaches the
            // texts only through the tags.
            sensorX.ElementName = prg.SensorMapper.AddSensor(SensorXName).Id;
            sensorY.ElementName = prg.SensorMapper.AddSensor(SensorYName).Id;
            averageX.AveragingTime = MeasurementFilter;
            averageY.AveragingTime = MeasurementFilter;
            sampler.SamplingInterval = SamplingInterval;

            string[,] tags =
            {
                { "##sensorx##", SensorXName },
                { "##sensory##", SensorYName },
                { "##samplingrate##", WyConst.TicksToTimeString(SamplingInterval) },
                { "##measureduration##", WyConst.TicksToTimeString(MeasurementFilter) },
            };
            // GetLength(0) counts rows, here 4; each placeholder is replaced in both the text
            // elements and the program description.
            for (int i = 0; i < tags.GetLength(0); i++)
            {
                prg.ReplaceTagsTextElements(tags[i, 0], tags[i, 1]);
                prg.ProgramDescription = prg.ProgramDescription.Replace(tags[i, 0], tags[i, 1]);
            }
            project.Save(filePath);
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

        /// <summary>
        /// Label goes in column 0 and control in column 1 of the row; anchored left and right, the
        /// control stretches across the percent column.
        /// </summary>
        private Label AddRow(string text, Control control, int row)
        {
            var label = new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 6, 3, 3) };
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel.Controls.Add(label, 0, row);
            tableLayoutPanel.Controls.Add(control, 1, row);
            return label;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tbSensorX = new System.Windows.Forms.TextBox();
            this.tbSensorY = new System.Windows.Forms.TextBox();
            this.tstbMeasurement = new Calsaria.Support.Controls.TimeUnitTextBox();
            this.timeSamplingInterval = new Calsaria.Support.Controls.TimeUnitTextBox();
            this.cbDisplayUnit = new System.Windows.Forms.ComboBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(9);
            this.tableLayoutPanel.RowCount = 6;
            this.labelSensorX = AddRow("Sensor x axis (pitch):", this.tbSensorX, 0);
            this.labelSensorY = AddRow("Sensor y axis (roll):", this.tbSensorY, 1);
            this.labelDurationMeasurement = AddRow("Measuring filter:", this.tstbMeasurement, 2);
            this.labelSamplingInterval = AddRow("Sampling interval:", this.timeSamplingInterval, 3);
            this.labelDisplayUnit = AddRow("Display unit:", this.cbDisplayUnit, 4);
            // 
            // tbSensorX
            // 
            this.tbSensorX.Name = "tbSensorX";
            this.tbSensorX.Text = "Sensor X";
            // 
            // tbSensorY
            // 
            this.tbSensorY.Name = "tbSensorY";
            this.tbSensorY.Text = "Sensor Y";
            // 
            // tstbMeasurement
            // 
            this.tstbMeasurement.BaseUnitValue = 1800000000D;
            this.tstbMeasurement.LeadingDigits = 1;
            this.tstbMeasurement.MaximumValue = 36000000000D;
            this.tstbMeasurement.MinimumValue = 100000000D;
            this.tstbMeasurement.Name = "tstbMeasurement";
            this.tstbMeasurement.Ticks = ((long)(1800000000));
            this.tstbMeasurement.TimeUnit = Calsaria.Support.Units.TimeUnit.Minute;
            this.tstbMeasurement.TrailingDigits = 2;
            this.tstbMeasurement.UnitType = Calsaria.Support.Units.TimeUnit.Minute;
            this.tstbMeasurement.Value = "3 min";
            this.tstbMeasurement.ValueAsTimeSpan = System.TimeSpan.Parse("00:03:00");
            // 
            // timeSamplingInterval
            // 
            this.timeSamplingInterval.BaseUnitValue = 1000000D;
            this.timeSamplingInterval.LeadingDigits = 1;
            this.timeSamplingInterval.MaximumValue = 100000000D;
            this.timeSamplingInterval.MinimumValue = 100000D;
            this.timeSamplingInterval.Name = "timeSamplingInterval";
            this.timeSamplingInterval.Ticks = ((long)(1000000));
            this.timeSamplingInterval.TimeUnit = Calsaria.Support.Units.TimeUnit.Millisecond;
            this.timeSamplingInterval.TrailingDigits = 2;
            this.timeSamplingInterval.UnitType = Calsaria.Support.Units.TimeUnit.Millisecond;
            this.timeSamplingInterval.Value = "100ms";
            this.timeSamplingInterval.ValueAsTimeSpan = System.TimeSpan.Parse("00:00:00.1000000");
            // 
            // cbDisplayUnit
            // 
            this.cbDisplayUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDisplayUnit.FormattingEnabled = true;
            this.cbDisplayUnit.Name = "cbDisplayUnit";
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
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panelButtons);
            this.Name = "WyTorlerenWizardPage2_2D";
            this.Size = new System.Drawing.Size(640, 560);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
