/*
 * Second wizard page for two 1D sensors: it takes the reference and equipment sensor names, two
 * averaging times, the sampling interval, the angle display format and the raw-data choice.
 * CreateProject builds a project file from these and an embedded template. WyTorlerenPrintDialog's
 * counterpart, WyTorlerenWizardPage2Base.Create, picks this page or the 2D page from page 1's
 * check box and gives either one the wizard and page 1, whose step count names the exported
 * values. Done and Cancel only set the wizard's result and close it. The project is written
 * afterwards, when the wizard's owner calls CreateProject with a path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Properties;
using Calsaria.Support.Units;

namespace lordaNor.Forms.Torleren
{
	class WyTorlerenWizardPage2_1D : WyTorlerenWizardPage2Base
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Button btnBack;
		private Calsaria.Support.Controls.TimeUnitTextBox tstbOffset;
		private Calsaria.Support.Controls.TimeUnitTextBox tstbMeasurement;
		private System.Windows.Forms.Label labelDurationRelZero;
		private System.Windows.Forms.Label labelDurationMeasurement;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox tbEquipment;
		private System.Windows.Forms.Label labelEquName;
		private System.Windows.Forms.TextBox tbReference;
		private System.Windows.Forms.Label labelRefName;
		private System.Windows.Forms.Label labelSaplingInterval;
		private Calsaria.Support.Controls.TimeUnitTextBox timeSamplingInterval;
		private System.Windows.Forms.Label labelSamplingFrequency;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
		private System.Windows.Forms.Label labelReferenceName;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelEquipmentName;
		private System.Windows.Forms.GroupBox gbDisplayUnit;
		private System.Windows.Forms.ComboBox cbDisplayUnit;
		private System.Windows.Forms.CheckBox chkExportRawData;

		public string ReferenceSensorName => tbReference.Text;

		public string EquipmentSensorName => tbEquipment.Text;

		/// <summary>
		/// These are read from the boxes when called, so CreateProject uses whatever is entered at
		/// that moment; the designer defaults are 5 min, 3 min and 100 ms.
		/// </summary>
		public TimeSpan OffsetFilter => tstbOffset.Time.TimeSpan;

		public TimeSpan MeasurementFilter => tstbMeasurement.Time.TimeSpan;

		public TimeSpan SamplingInterval => timeSamplingInterval.Time.TimeSpan;

		/// <summary>
		/// Null when no preset is selected, because the as cast fails; OnLoad selects the first
		/// preset.
		/// </summary>
		public WyDynamAngleFormatPreset AngleFormat => cbDisplayUnit.SelectedItem as WyDynamAngleFormatPreset;

		WySensorMapper _sensorMapper = null;

		private System.ComponentModel.IContainer components = null;

        public WyTorlerenWizardPage2_1D(WyTorlerenWizard wizard, WyTorlerenWizardPage1 page1)
		: base(wizard, page1)
		{
			InitializeComponent();
			_sensorMapper = WyProject.ActiveProject.SensorMapper;
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // SelectedIndex 0 needs at least one preset in WyAngleFormat.AngleFormatPresets; with
            // none, setting it throws.
            cbDisplayUnit.Items.Clear();
			cbDisplayUnit.Items.AddRange(WyAngleFormat.AngleFormatPresets.ToArray());
            cbDisplayUnit.SelectedIndex = 0;

            // The designer loads the text boxes' text from resources before their TextChanged
            // handlers are attached. The picture labels are therefore copied once here, and the
            // handlers keep them in step afterwards.
            labelReferenceName.Text = tbReference.Text;
            labelEquipmentName.Text = tbEquipment.Text;
        }

		#region I create!
		public override void CreateProject(string filePath)
		{
            // File.Create replaces any file already at the path. The embedded template bytes, with
            // or without raw-data export, become the project, which is then opened, filled in and
            // saved back to the same path.
            using (FileStream fs = File.Create(filePath))
            {
                if (chkExportRawData.Checked)
                {
					fs.Write(Properties.Resources.TorleRenMaster_enRaw, 0, Properties.Resources.TorleRenMaster_enRaw.Length);
				}
                else
                {
					fs.Write(Properties.Resources.TorleRenTemplate, 0, Properties.Resources.TorleRenTemplate.Length);
				}
                fs.Close();
            };

			// Load the project file
			WyProject project = new WyProject(filePath, true);
            // The {0} placeholder in the template's project description becomes the local creation
            // time.
            project.Description = string.Format(project.Description, DateTime.Now.ToString());
			project.AngleFormatPreset = AngleFormat;

            // Select the TorleRen-Calculation program	
            WyProgram prg;

            // In program 0 the angle inputs, offset averages and calibration sampler are found by
            // the ids the template gives them. An id without an element of the expected type
            // yields null, and the first use below then throws.
            prg = project.Programs[0];
            prg.SensorMapper.Reset();
			WySensorAngle a1 = prg.GetInputElementById(2) as WySensorAngle;
			WySensorAngle a2 = prg.GetInputElementById(3) as WySensorAngle;
			WyMovingAverage offsetAvg = prg.GetInputElementById(5) as WyMovingAverage;
			WyMovingAverage offsetAvgFast = prg.GetInputElementById(23) as WyMovingAverage;
			WyStartStopSampler samplerCal = prg.GetSamplerElementById(6) as WyStartStopSampler;
			prg.ProgramDescription = string.Format(prg.ProgramDescription, WyConst.TicksToTimeString(SamplingInterval));
			// AddSensor registers the name in the mapper that Reset just cleared, and the returned
			// Id binds an angle input. The reference sensor feeds the first angle input and the
			// equipment sensor the second.
			CSensor s = prg.SensorMapper.AddSensor(ReferenceSensorName);
			a1.ElementName = s.Id;
            s = prg.SensorMapper.AddSensor(EquipmentSensorName);
            a2.ElementName = s.Id;
			offsetAvg.AveragingTime = OffsetFilter;
            // The fast average runs over a tenth of the offset time, computed in ticks; the
            // default of 5 min gives 30 s.
            offsetAvgFast.AveragingTime = TimeSpan.FromTicks(OffsetFilter.Ticks / 10);
			samplerCal.SamplingInterval = SamplingInterval;

            prg = project.Programs[1];
            WySensorAngle a31 = prg.GetInputElementById(2) as WySensorAngle;
            WySensorAngle a32 = prg.GetInputElementById(3) as WySensorAngle;
            WyMovingAverage tscale = prg.GetInputElementById(7) as WyMovingAverage;
			WyStartStopSampler samplerMeasure = prg.GetSamplerElementById(8) as WyStartStopSampler;
			WyDataExporter dataExport = prg.GetOutputElementById(38) as WyDataExporter;

            WySensorTemperature tref = prg.GetInputElementById(52) as WySensorTemperature;
			WySensorTemperature tmeas = prg.GetInputElementById(53) as WySensorTemperature;

			prg.ProgramDescription = string.Format(prg.ProgramDescription, WyConst.TicksToTimeString(SamplingInterval));
            // In program 1 each sensor's id binds both an angle input and a temperature input, so
            // each sensor supplies angle and temperature through one mapper entry.
            s = prg.SensorMapper.AddSensor(ReferenceSensorName);
            a31.ElementName = s.Id;
			tref.ElementName = s.Id;
            s = prg.SensorMapper.AddSensor(EquipmentSensorName);
            a32.ElementName = s.Id;
			tmeas.ElementName = s.Id;
			tscale.AveragingTime = MeasurementFilter;
			samplerMeasure.SamplingInterval = SamplingInterval;
			// There is one exported value per step of the turn, labelled by its angle. With 2
			// steps the labels are 0° and 90°, not the 0° and 180° an even split would give.
			// Otherwise step i sits at 360/N·i degrees with at most one decimal, so 4 steps give
			// 0°, 90°, 180° and 270°, and 7 steps give 0°, 51.4°, 102.9° and so on.
			dataExport.ValueNames.NumberOfValues = _page1.NumberOfSteps;
			if (_page1.NumberOfSteps == 2)
			{
                dataExport.ValueNames[0] = "0°";
                dataExport.ValueNames[1] = "90°";
            }
			else
			{
                for (int i = 0; i < _page1.NumberOfSteps; i++)
                {
                    dataExport.ValueNames[i] = $"{360f / _page1.NumberOfSteps * i:0.#}°";
                }
            }

            // Replace tags
            foreach (WyProgram program in project.Programs)
			{
				// The tags are replaced in each program's text elements and, separately, in its
				// description; the fast filter time is again a tenth of the offset time.
				program.ReplaceTagsTextElements("##reference##", ReferenceSensorName);
                program.ReplaceTagsTextElements("##measure##", EquipmentSensorName);
				program.ReplaceTagsTextElements("##samplingrate##", WyConst.TicksToTimeString(SamplingInterval));
                program.ReplaceTagsTextElements("##relzeroduration##", WyConst.TicksToTimeString(OffsetFilter));
                program.ReplaceTagsTextElements("##measureduration##", WyConst.TicksToTimeString(MeasurementFilter));
                program.ReplaceTagsTextElements("##relzerofilterfasttime##", WyConst.TicksToTimeString(OffsetFilter.Ticks / 10));

                program.ProgramDescription = program.ProgramDescription.Replace("##reference##", ReferenceSensorName);
                program.ProgramDescription = program.ProgramDescription.Replace("##measure##", EquipmentSensorName);
                program.ProgramDescription = program.ProgramDescription.Replace("##samplingrate##", WyConst.TicksToTimeString(SamplingInterval));
                program.ProgramDescription = program.ProgramDescription.Replace("##relzeroduration##", WyConst.TicksToTimeString(OffsetFilter));
                program.ProgramDescription = program.ProgramDescription.Replace("##measureduration##", WyConst.TicksToTimeString(MeasurementFilter));
                program.ProgramDescription = program.ProgramDescription.Replace("##relzerofilterfasttime##", WyConst.TicksToTimeString(OffsetFilter.Ticks / 10));
            }
            // Save project file
            project.Save(filePath);
		}
		#endregion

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
		/// SetupPage2 disposes and rebuilds this page, so entries made here are lost after going
		/// back and pressing Next again.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			_wizard.SetupPage1();
        }

		private void tbReference_TextChanged(object sender, EventArgs e)
		{
            labelReferenceName.Text = tbReference.Text;
        }

		private void tbEquipment_TextChanged(object sender, EventArgs e)
		{
            labelEquipmentName.Text = tbEquipment.Text;
        }

		private void timeSamplingInterval_ValueChanged(object sender, EventArgs e)
        {
            // 1e7 is the number of TimeSpan ticks per second, and the designer defaults show the
            // time value in ticks (100 ms is 1,000,000). So 100 ms reads 10.0 Hz, and the 10 ms
            // minimum reads 1000.0 Hz.
            labelSamplingFrequency.Text = $"--> {1e7 / ((Unit)timeSamplingInterval.Time).Value:0.0} Hz";
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyTorlerenWizardPage2_1D));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnDone = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.tstbOffset = new Calsaria.Support.Controls.TimeUnitTextBox();
			this.tstbMeasurement = new Calsaria.Support.Controls.TimeUnitTextBox();
			this.labelDurationRelZero = new System.Windows.Forms.Label();
			this.labelDurationMeasurement = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.tbEquipment = new System.Windows.Forms.TextBox();
			this.labelEquName = new System.Windows.Forms.Label();
			this.tbReference = new System.Windows.Forms.TextBox();
			this.labelRefName = new System.Windows.Forms.Label();
			this.labelSaplingInterval = new System.Windows.Forms.Label();
			this.timeSamplingInterval = new Calsaria.Support.Controls.TimeUnitTextBox();
			this.labelSamplingFrequency = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.chkExportRawData = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
			this.labelReferenceName = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelEquipmentName = new System.Windows.Forms.Label();
			this.gbDisplayUnit = new System.Windows.Forms.GroupBox();
			this.cbDisplayUnit = new System.Windows.Forms.ComboBox();
			this.panel1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.gbDisplayUnit.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnDone);
			this.panel1.Controls.Add(this.btnBack);
			this.panel1.Name = "panel1";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnDone
			// 
			resources.ApplyResources(this.btnDone, "btnDone");
			this.btnDone.Name = "btnDone";
			this.btnDone.UseVisualStyleBackColor = true;
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// btnBack
			// 
			resources.ApplyResources(this.btnBack, "btnBack");
			this.btnBack.Name = "btnBack";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// tstbOffset
			// 
			this.tstbOffset.BaseUnitValue = 3000000000D;
			resources.ApplyResources(this.tstbOffset, "tstbOffset");
			this.tstbOffset.LeadingDigits = 1;
			this.tstbOffset.MaximumValue = 36000000000D;
			this.tstbOffset.MinimumValue = 100000000D;
			this.tstbOffset.Name = "tstbOffset";
			this.tstbOffset.Ticks = ((long)(3000000000));
			this.tstbOffset.TimeUnit = Calsaria.Support.Units.TimeUnit.Minute;
			this.tstbOffset.TrailingDigits = 2;
			this.tstbOffset.UnitType = Calsaria.Support.Units.TimeUnit.Minute;
			this.tstbOffset.Value = "5 min";
			this.tstbOffset.ValueAsTimeSpan = System.TimeSpan.Parse("00:05:00");
			// 
			// tstbMeasurement
			// 
			this.tstbMeasurement.BaseUnitValue = 1800000000D;
			resources.ApplyResources(this.tstbMeasurement, "tstbMeasurement");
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
			// labelDurationRelZero
			// 
			resources.ApplyResources(this.labelDurationRelZero, "labelDurationRelZero");
			this.labelDurationRelZero.Name = "labelDurationRelZero";
			// 
			// labelDurationMeasurement
			// 
			resources.ApplyResources(this.labelDurationMeasurement, "labelDurationMeasurement");
			this.labelDurationMeasurement.Name = "labelDurationMeasurement";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.tableLayoutPanel4);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this.labelDurationRelZero, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.tstbOffset, 1, 0);
			this.tableLayoutPanel4.Controls.Add(this.tstbMeasurement, 1, 1);
			this.tableLayoutPanel4.Controls.Add(this.labelDurationMeasurement, 0, 1);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// tbEquipment
			// 
			resources.ApplyResources(this.tbEquipment, "tbEquipment");
			this.tbEquipment.Name = "tbEquipment";
			this.tbEquipment.TextChanged += new System.EventHandler(this.tbEquipment_TextChanged);
			// 
			// labelEquName
			// 
			resources.ApplyResources(this.labelEquName, "labelEquName");
			this.labelEquName.Name = "labelEquName";
			// 
			// tbReference
			// 
			resources.ApplyResources(this.tbReference, "tbReference");
			this.tbReference.Name = "tbReference";
			this.tbReference.TextChanged += new System.EventHandler(this.tbReference_TextChanged);
			// 
			// labelRefName
			// 
			resources.ApplyResources(this.labelRefName, "labelRefName");
			this.labelRefName.Name = "labelRefName";
			// 
			// labelSaplingInterval
			// 
			resources.ApplyResources(this.labelSaplingInterval, "labelSaplingInterval");
			this.labelSaplingInterval.Name = "labelSaplingInterval";
			// 
			// timeSamplingInterval
			// 
			this.timeSamplingInterval.BaseUnitValue = 1000000D;
			resources.ApplyResources(this.timeSamplingInterval, "timeSamplingInterval");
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
			this.timeSamplingInterval.ValueChanged += new System.EventHandler(this.timeSamplingInterval_ValueChanged);
			// 
			// labelSamplingFrequency
			// 
			resources.ApplyResources(this.labelSamplingFrequency, "labelSamplingFrequency");
			this.labelSamplingFrequency.Name = "labelSamplingFrequency";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.tableLayoutPanel1);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.labelSaplingInterval, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.timeSamplingInterval, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelSamplingFrequency, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.chkExportRawData, 3, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// chkExportRawData
			// 
			resources.ApplyResources(this.chkExportRawData, "chkExportRawData");
			this.chkExportRawData.Name = "chkExportRawData";
			this.chkExportRawData.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Controls.Add(this.tableLayoutPanel3);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this.tbEquipment, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.labelEquName, 0, 0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// groupBox5
			// 
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Controls.Add(this.tableLayoutPanel2);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.labelRefName, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.tbReference, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// tableLayoutPanel5
			// 
			resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
			this.tableLayoutPanel5.Controls.Add(this.labelReferenceName, 1, 1);
			this.tableLayoutPanel5.Controls.Add(this.pictureBox1, 0, 0);
			this.tableLayoutPanel5.Controls.Add(this.labelEquipmentName, 1, 0);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			// 
			// labelReferenceName
			// 
			resources.ApplyResources(this.labelReferenceName, "labelReferenceName");
			this.labelReferenceName.Name = "labelReferenceName";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::lordaNor.Properties.Resources.imageTorlerenOverview;
			this.pictureBox1.Name = "pictureBox1";
			this.tableLayoutPanel5.SetRowSpan(this.pictureBox1, 2);
			this.pictureBox1.TabStop = false;
			// 
			// labelEquipmentName
			// 
			resources.ApplyResources(this.labelEquipmentName, "labelEquipmentName");
			this.labelEquipmentName.Name = "labelEquipmentName";
			// 
			// gbDisplayUnit
			// 
			this.gbDisplayUnit.Controls.Add(this.cbDisplayUnit);
			resources.ApplyResources(this.gbDisplayUnit, "gbDisplayUnit");
			this.gbDisplayUnit.Name = "gbDisplayUnit";
			this.gbDisplayUnit.TabStop = false;
			// 
			// cbDisplayUnit
			// 
			resources.ApplyResources(this.cbDisplayUnit, "cbDisplayUnit");
			this.cbDisplayUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDisplayUnit.FormattingEnabled = true;
			this.cbDisplayUnit.Name = "cbDisplayUnit";
			// 
			// WyTorlerenWizardPage2_1D
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.tableLayoutPanel5);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.gbDisplayUnit);
			this.Name = "WyTorlerenWizardPage2_1D";
			resources.ApplyResources(this, "$this");
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.gbDisplayUnit.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Pairs a sensor's name, which ToString supplies as a ComboBox item's text, with the
		/// sensor's id as the item's value.
		/// </summary>
		private class DeviceComboBoxItem
		{
			public string Text { get; set; }
			public object Value { get; set; }

            public DeviceComboBoxItem(CSensor sensor)
			{
				Text = sensor.Name;
				Value = sensor.Id;
            }
			public override string ToString()
			{
				return Text;
			}
        }
	}

    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<WyTorlerenWizardPage2Base, UserControl>))]
	class WyTorlerenWizardPage2Base : UserControl
	{
		protected readonly WyTorlerenWizard _wizard;
		protected readonly WyTorlerenWizardPage1 _page1;

		private System.ComponentModel.IContainer components = null;

        public WyTorlerenWizardPage2Base(WyTorlerenWizard wizard, WyTorlerenWizardPage1 page1)
        {
			_wizard = wizard;
			_page1 = page1;
            InitializeComponent();
        }
		protected override void OnLoad(EventArgs e)
		{
            base.OnLoad(e);
		}

        /// <summary>
        /// WyTorlerenWizard.SetupPage2 calls this factory: a ticked 2D box on page 1 gives the 2D
        /// page, otherwise the 1D page.
        /// </summary>
        public static WyTorlerenWizardPage2Base Create(WyTorlerenWizard wizard, WyTorlerenWizardPage1 page1)
        {
            if (page1.Use2DSensor)
            {
                return new WyTorlerenWizardPage2_2D(wizard, page1);
            }
            else
                return new WyTorlerenWizardPage2_1D(wizard, page1);
        }

        /// <summary>
        /// The base writes nothing; the 1D page overrides this to write the project.
        /// </summary>
        public virtual void CreateProject(string path)
        {
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}

    /// <summary>
    /// Used through the attribute on the page base type. It reports TBase in place of TAbstract,
    /// both for reflection and when creating an instance, and passes every other type to the
    /// provider TAbstract had before.
    /// </summary>
    public class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
    {
        public AbstractControlDescriptionProvider() :
            base(TypeDescriptor.GetProvider(typeof(TAbstract))) { }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            // Types are matched by full name, so a same-named type from another loaded copy of the
            // assembly is also replaced.
            if (objectType.FullName == typeof(TAbstract).FullName)
                return typeof(TBase);
            return base.GetReflectionType(objectType, instance);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            if (objectType.FullName == typeof(TAbstract).FullName)
                objectType = typeof(TBase);
            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}
