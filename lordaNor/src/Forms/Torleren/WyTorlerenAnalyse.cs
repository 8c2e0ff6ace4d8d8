/*
 * A dialog that loads a measurement database file and shows its results in several places: an
 * offset graph, a polar graphic, a two-column data grid, and pitch, roll and sine-offset labels.
 * OnLoad first fills the angle-unit list, then picks the file, by dialog when forced, and loads
 * it. Each load, whether from a button, the Return key, a unit change or startup, runs
 * LoadFromFile. LoadFromFile replaces _reportData, and printing and CSV export then use that
 * replacement. WyTorlerenDynamButton opens this dialog with the file dialog forced and the project
 * directory as its start folder.
 */
using System;
using System.Windows.Forms;
using lordaNor.Controls;
using ZedGraph;
using WyAngle = Calsaria.Support.Units.Angle;
using AngleUnitExtensionMethods = Calsaria.Support.Units.AngleUnitExtensionMethods;
using AnglePreset = Calsaria.Support.Units.AnglePreset;
using LogExtensions = Calsaria.Support.Extensions.LogExtensions;

namespace lordaNor.Forms.Torleren
{
    internal class WyTorlerenAnalyse : WyFormBase
    {
        private readonly WyTorlerenPrintDock _printInformationDialog;
        /// <summary>
        /// Null when nothing is selected. It is read on every load and every Y-axis tick label, so
        /// the combo must be filled before the first load.
        /// </summary>
        public AnglePreset AnglePreset => unitSelectionComboBox.SelectedItem as AnglePreset;
        private readonly bool _forceOpenFileDialog;
        private readonly string _defaultFolder;
        /// <summary>
        /// Built from the XML path alone in the constructor. Each successful LoadFromFile replaces
        /// it with data for the loaded file.
        /// </summary>
        private WyTorlerenReportData _reportData;
        /// <summary>
        /// Starts false, which matches the grid being visible at startup. btnCollapse_Click flips
        /// it.
        /// </summary>
        private bool _valueCollapsed;

        private System.ComponentModel.IContainer components = null;
        private TextBox tbFilePath;
        private Button btnFileLoad;
        private PictureBox pictureBox1;
        private Panel panel8;
        private PictureBox pictureBox2;
        private ZedGraphControl graphOffset;
        private System.Windows.Forms.Label lblPitch;
        private Button btnOk;
        private Button btnPrint;
        private System.Windows.Forms.Label lblRoll;
        private WyPolarGraphic polarGraphic;
        private Panel panel1;
        private Panel panel3;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel6;
        private Calsaria.Support.Controls.UnitSelectionComboBox unitSelectionComboBox;
        private System.Windows.Forms.Label labelDisplayUnit;
        private System.Windows.Forms.Label labelResultPitchRoll;
        private System.Windows.Forms.Label labelResultPolar;
        private DataGridView dataGridView;
        private System.Windows.Forms.Label labelRoll;
        private System.Windows.Forms.Label labelPitch;
        private System.Windows.Forms.Label lblSineOffset;
        private DataGridViewTextBoxColumn yaw;
        private DataGridViewTextBoxColumn inclination;
        private Button btnSaveToCvs;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btnCollapse;

        public WyTorlerenAnalyse() : this(false, null) { }

        public WyTorlerenAnalyse(bool forceOpenFileDialogOnStart, string defaultFolder)
        {
            _forceOpenFileDialog = forceOpenFileDialogOnStart;
            _defaultFolder = defaultFolder;
            InitializeComponent();
            // Gives Print and Save a report object before any file has been loaded. The print dock
            // is bound to this first instance, not to the ones later loads create.
            _reportData = new WyTorlerenReportData(WyTorlerenReportData.XmlFilePath);
            _printInformationDialog = new WyTorlerenPrintDock(_reportData);
        }

        private OpenFileDialog getOpenFileDialog()
        {
            return new OpenFileDialog { InitialDirectory = _defaultFolder, Filter = Resources.Strings.FileDialog_Filter_Vsdb };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            graphOffset.GraphPane.Title.IsVisible = false;
            graphOffset.GraphPane.XAxis.Title.Text = Resources.Strings.Torleren_Chart_X;
            graphOffset.GraphPane.XAxis.Scale.MaxAuto = false;
            graphOffset.GraphPane.XAxis.Scale.MinAuto = false;
            // ZedGraph calls this for every Y tick, so tick labels follow the selected angle
            // preset instead of plain numbers.
            graphOffset.GraphPane.YAxis.ScaleFormatEvent += Axis_ScaleFormatEvent;

            foreach (var preset in WyAngleFormat.AngleFormatPresets)
            {
                unitSelectionComboBox.Items.Add(preset);
            }
            // Setting SelectedItem can raise SelectedIndexChanged, which updates the axis title
            // and column header. The later LoadFromFile then runs with this preset.
            unitSelectionComboBox.SelectedItem = WyProject.ActiveProject.AngleFormatPreset;


            // Used as the startup file unless the forced open dialog returns another path.
            // WyFilePath expands it in LoadFromFile.
            string filePath = "[Tutorials]\\Example Files\\TORLEREN.vsdb";

            if (_forceOpenFileDialog)
            {
                var ofd = getOpenFileDialog();
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    filePath = ofd.FileName;
                }
                else
                {
                    // Cancelling the forced dialog closes the form. The lines below still run
                    // within this OnLoad call.
                    Close();
                }
            }

            tbFilePath.Text = filePath;
            LoadFromFile(tbFilePath.Text);
        }

        private string Axis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // Only the Y axis is hooked to this handler. Any other axis would get the text "NA".
            if (axis == pane.YAxis)
                return WyAngle.ToString(val, AnglePreset, false);
            return "NA";
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The third argument is true here and false in the CSV export. OK prints and Yes
            // writes a PDF; any other result does nothing.
            switch (new WyTorlerenPrintDialog(this, _reportData, true).ShowDialog())
            {
                case DialogResult.OK:
                    _reportData.Print(this, graphOffset, polarGraphic);
                    break;
                case DialogResult.Yes:
                    _reportData.PrintToPdf(this, graphOffset, polarGraphic);
                    break;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnFileLoad_Click(object sender, EventArgs e)
        {
            var ofd = getOpenFileDialog();
            // Unlike the startup dialog, this one has no owner window passed in.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                tbFilePath.Text = ofd.FileName;
                LoadFromFile(tbFilePath.Text);
            }
        }

        private void tbFilePath_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                LoadFromFile(tbFilePath.Text);
            }
        }

        private void LoadFromFile(string filePath)
        {
            try
            {
                // Expanding first lets paths with tokens, like the startup default, be checked and
                // loaded as real file paths.
                var expandedDatabasePath = new WyFilePath(filePath).ExpandedFilePath;
                // A missing file returns silently, leaving the previous report data, graph, grid
                // and labels in place.
                if (!System.IO.File.Exists(expandedDatabasePath))
                    return;

                _reportData =
                    new WyTorlerenReportData(WyTorlerenReportData.XmlFilePath, expandedDatabasePath, AnglePreset);
                // The three Setup calls push the same loaded data into the graph, the grid and the
                // polar view, so all views show one file.
                _reportData.SetupGraph(graphOffset);
                _reportData.SetupDataGridView(dataGridView);
                _reportData.SetupPolarGraphic(polarGraphic);
                lblPitch.Text = string.Format(Resources.Strings.Torleren_Result_Pitch, _reportData.Pitch);
                lblRoll.Text = string.Format(Resources.Strings.Torleren_Result_Roll, _reportData.Roll);
                lblSineOffset.Text = string.Format(Resources.Strings.Torleren_SineOffset, _reportData.SineOffset);
            }
            catch (Exception e)
            {
                // Any failure while expanding, loading or filling the views is logged and shown by
                // file path. The form stays open.
                LogExtensions.LogError(e.Message, "TORLEREN analyse");
                MessageBox.Show(string.Format(Resources.Strings.Torleren_Analyse_FileLoadError, filePath));
            }
        }

        private void unitSelectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AnglePreset != null)
            {
                graphOffset.GraphPane.YAxis.Title.Text = Resources.Strings.Torleren_Chart_Y +
                                                         " " + AngleUnitExtensionMethods.GetPostfix(AnglePreset.AngleUnit);
                // Resets the polar angle to zero in the new preset before the reload refills the
                // polar graphic.
                polarGraphic.Angle = new WyAngle(0, AnglePreset);
                LoadFromFile(tbFilePath.Text);

                // Column index 1 is the inclination column from InitializeComponent. Its header
                // gets the unit postfix, for example a degree suffix when a degree preset is
                // chosen.
                dataGridView.Columns[1].HeaderText =
                    string.Format(Resources.Strings.Torleren_Title_DataPointsY,
                        AngleUnitExtensionMethods.GetPostfix(AnglePreset.AngleUnit));
            }
        }

        private void btnSaveToCvs_Click(object sender, EventArgs e)
        {
            switch (new WyTorlerenPrintDialog(this, _reportData, false).ShowDialog())
            {
                case DialogResult.OK:

                    String pathToSave = "";
                    try
                    {
                        // Starts the save dialog in the loaded file's folder. If GetDirectoryName
                        // throws, pathToSave stays empty.
                        pathToSave = System.IO.Path.GetDirectoryName(_reportData.ExpandedDatabasePath);
                    }
                    catch (Exception)
                    {
                    }

                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Title = "Save values to CSV";
                    saveFileDialog.InitialDirectory = pathToSave;
                    saveFileDialog.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        String filename = saveFileDialog.FileName;
                        // Writes the current _reportData, so the export reflects the last
                        // successful load and unit.
                        _reportData.saveToCvs(filename);
                    }

                    break;
            }
        }

        private void btnCollapse_Click(object sender, EventArgs e)
        {
            // Hiding the grid lets the table layout give its column back to the graphs. "<<" marks
            // the hidden state and ">>" the shown one.
            _valueCollapsed = !_valueCollapsed;
            if (_valueCollapsed)
            {
                btnCollapse.Text = "<<";
                dataGridView.Visible = false;
            }
            else
            {
                btnCollapse.Text = ">>";
                dataGridView.Visible = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control components. Child controls are
            // disposed by base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(WyTorlerenAnalyse));
            dataGridView = new DataGridView();
            yaw = new DataGridViewTextBoxColumn();
            inclination = new DataGridViewTextBoxColumn();
            tbFilePath = new TextBox();
            btnFileLoad = new Button();
            pictureBox1 = new PictureBox();
            panel8 = new Panel();
            polarGraphic = new WyPolarGraphic();
            labelResultPolar = new System.Windows.Forms.Label();
            graphOffset = new ZedGraphControl();
            panel3 = new Panel();
            lblSineOffset = new System.Windows.Forms.Label();
            lblRoll = new System.Windows.Forms.Label();
            lblPitch = new System.Windows.Forms.Label();
            labelResultPitchRoll = new System.Windows.Forms.Label();
            labelRoll = new System.Windows.Forms.Label();
            labelPitch = new System.Windows.Forms.Label();
            pictureBox2 = new PictureBox();
            panel6 = new Panel();
            unitSelectionComboBox = new Calsaria.Support.Controls.UnitSelectionComboBox();
            labelDisplayUnit = new System.Windows.Forms.Label();
            panel1 = new Panel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            btnOk = new Button();
            btnPrint = new Button();
            btnSaveToCvs = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            btnCollapse = new Button();
            ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            panel8.SuspendLayout();
            panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            panel6.SuspendLayout();
            panel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { yaw, inclination });
            resources.ApplyResources(dataGridView, "dataGridView");
            dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            // 
            // yaw
            // 
            yaw.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(yaw, "yaw");
            yaw.Name = "yaw";
            yaw.ReadOnly = true;
            // 
            // inclination
            // 
            inclination.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(inclination, "inclination");
            inclination.Name = "inclination";
            inclination.ReadOnly = true;
            // 
            // tbFilePath
            // 
            resources.ApplyResources(tbFilePath, "tbFilePath");
            tbFilePath.Name = "tbFilePath";
            tbFilePath.KeyDown += tbFilePath_KeyDown;
            // 
            // btnFileLoad
            // 
            resources.ApplyResources(btnFileLoad, "btnFileLoad");
            btnFileLoad.Name = "btnFileLoad";
            btnFileLoad.UseVisualStyleBackColor = true;
            btnFileLoad.Click += btnFileLoad_Click;
            // 
            // pictureBox1
            // 
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.Image = Properties.Resources.imageTorlerenA;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // panel8
            // 
            resources.ApplyResources(panel8, "panel8");
            panel8.Controls.Add(polarGraphic);
            panel8.Controls.Add(labelResultPolar);
            panel8.Controls.Add(graphOffset);
            panel8.Controls.Add(panel3);
            panel8.Controls.Add(labelRoll);
            panel8.Controls.Add(labelPitch);
            panel8.Controls.Add(pictureBox2);
            panel8.Controls.Add(pictureBox1);
            panel8.Name = "panel8";
            // 
            // polarGraphic
            // 
            resources.ApplyResources(polarGraphic, "polarGraphic");
            polarGraphic.FitLin = null;
            polarGraphic.Name = "polarGraphic";
            // 
            // labelResultPolar
            // 
            resources.ApplyResources(labelResultPolar, "labelResultPolar");
            labelResultPolar.Name = "labelResultPolar";
            // 
            // graphOffset
            // 
            resources.ApplyResources(graphOffset, "graphOffset");
            graphOffset.Name = "graphOffset";
            graphOffset.ScrollGrace = 0D;
            graphOffset.ScrollMaxX = 0D;
            graphOffset.ScrollMaxY = 0D;
            graphOffset.ScrollMaxY2 = 0D;
            graphOffset.ScrollMinX = 0D;
            graphOffset.ScrollMinY = 0D;
            graphOffset.ScrollMinY2 = 0D;
            // 
            // panel3
            // 
            resources.ApplyResources(panel3, "panel3");
            panel3.Controls.Add(lblSineOffset);
            panel3.Controls.Add(lblRoll);
            panel3.Controls.Add(lblPitch);
            panel3.Controls.Add(labelResultPitchRoll);
            panel3.Name = "panel3";
            // 
            // lblSineOffset
            // 
            resources.ApplyResources(lblSineOffset, "lblSineOffset");
            lblSineOffset.Name = "lblSineOffset";
            // 
            // lblRoll
            // 
            resources.ApplyResources(lblRoll, "lblRoll");
            lblRoll.Name = "lblRoll";
            // 
            // lblPitch
            // 
            resources.ApplyResources(lblPitch, "lblPitch");
            lblPitch.Name = "lblPitch";
            // 
            // labelResultPitchRoll
            // 
            resources.ApplyResources(labelResultPitchRoll, "labelResultPitchRoll");
            labelResultPitchRoll.Name = "labelResultPitchRoll";
            // 
            // labelRoll
            // 
            resources.ApplyResources(labelRoll, "labelRoll");
            labelRoll.Name = "labelRoll";
            // 
            // labelPitch
            // 
            resources.ApplyResources(labelPitch, "labelPitch");
            labelPitch.Name = "labelPitch";
            // 
            // pictureBox2
            // 
            pictureBox2.BorderStyle = BorderStyle.FixedSingle;
            pictureBox2.Image = Properties.Resources.imageTorlerenB;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // panel6
            // 
            resources.ApplyResources(panel6, "panel6");
            panel6.Controls.Add(unitSelectionComboBox);
            panel6.Controls.Add(labelDisplayUnit);
            panel6.Name = "panel6";
            // 
            // unitSelectionComboBox
            // 
            resources.ApplyResources(unitSelectionComboBox, "unitSelectionComboBox");
            unitSelectionComboBox.DrawMode = DrawMode.Normal;
            unitSelectionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            unitSelectionComboBox.FormattingEnabled = true;
            unitSelectionComboBox.Name = "unitSelectionComboBox";
            unitSelectionComboBox.SelectedUnitEnum = null;
            unitSelectionComboBox.SelectedIndexChanged += unitSelectionComboBox_SelectedIndexChanged;
            // 
            // labelDisplayUnit
            // 
            resources.ApplyResources(labelDisplayUnit, "labelDisplayUnit");
            labelDisplayUnit.Name = "labelDisplayUnit";
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(tbFilePath);
            panel1.Controls.Add(btnFileLoad);
            panel1.Name = "panel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(btnOk);
            flowLayoutPanel1.Controls.Add(btnPrint);
            flowLayoutPanel1.Controls.Add(btnSaveToCvs);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // btnOk
            // 
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            // 
            // btnPrint
            // 
            resources.ApplyResources(btnPrint, "btnPrint");
            btnPrint.Name = "btnPrint";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            // 
            // btnSaveToCvs
            // 
            resources.ApplyResources(btnSaveToCvs, "btnSaveToCvs");
            btnSaveToCvs.Name = "btnSaveToCvs";
            btnSaveToCvs.UseVisualStyleBackColor = true;
            btnSaveToCvs.Click += btnSaveToCvs_Click;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(dataGridView, 2, 0);
            tableLayoutPanel1.Controls.Add(panel8, 0, 0);
            tableLayoutPanel1.Controls.Add(btnCollapse, 1, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // btnCollapse
            // 
            resources.ApplyResources(btnCollapse, "btnCollapse");
            btnCollapse.Name = "btnCollapse";
            btnCollapse.UseVisualStyleBackColor = true;
            btnCollapse.Click += btnCollapse_Click;
            // 
            // WyTorlerenAnalyse
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(tableLayoutPanel1);
            Controls.Add(panel6);
            Controls.Add(panel1);
            Controls.Add(flowLayoutPanel1);
            MinimizeBox = false;
            Name = "WyTorlerenAnalyse";
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            panel8.ResumeLayout(false);
            panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            panel6.ResumeLayout(false);
            panel6.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// A project panel entry whose Analyse button opens the analysis dialog modally, with the file
    /// dialog forced and starting in the project directory.
    /// </summary>
    internal class WyTorlerenDynamButton : UserControl, IWyDynamButton
    {
        private readonly WyProject _project;
        private GroupBox gbTitle;
        private Button btnAnalyse;
        private System.ComponentModel.IContainer components = null;

        public WyTorlerenDynamButton(WyProject project)
        {
            _project = project;
            InitializeComponent();
        }

        private void btnAnalyse_Click(object sender, EventArgs e)
        {
            // A new dialog is created on each click, so every analysis starts from a fresh file
            // choice.
            var torlerenAnalyse = new WyTorlerenAnalyse(true, _project.ProjectDir);
            torlerenAnalyse.ShowDialog();
        }

        public void LockStart()
        {
        }

        public void LockEditor(bool isLocked)
        {
        }

        public void RefreshProgramGraph()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            gbTitle = new GroupBox();
            btnAnalyse = new Button();
            gbTitle.SuspendLayout();
            SuspendLayout();
            // 
            // gbTitle
            // 
            gbTitle.Controls.Add(btnAnalyse);
            gbTitle.Dock = DockStyle.Fill;
            gbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            gbTitle.Location = new System.Drawing.Point(3, 3);
            gbTitle.Name = "gbTitle";
            gbTitle.Size = new System.Drawing.Size(628, 84);
            gbTitle.TabIndex = 8;
            gbTitle.TabStop = false;
            gbTitle.Text = "TorleRen Analyse";
            // 
            // btnAnalyse
            // 
            btnAnalyse.Dock = DockStyle.Right;
            btnAnalyse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            btnAnalyse.Image = Properties.Resources.iconTorleren;
            btnAnalyse.ImeMode = ImeMode.NoControl;
            btnAnalyse.Location = new System.Drawing.Point(504, 19);
            btnAnalyse.Name = "btnAnalyse";
            btnAnalyse.Size = new System.Drawing.Size(121, 62);
            btnAnalyse.TabIndex = 4;
            btnAnalyse.Text = "Analyse";
            btnAnalyse.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnAnalyse.UseVisualStyleBackColor = true;
            btnAnalyse.Click += btnAnalyse_Click;
            // 
            // WyTorlerenDynamButton
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(gbTitle);
            Name = "WyTorlerenDynamButton";
            Padding = new Padding(3);
            Size = new System.Drawing.Size(634, 90);
            gbTitle.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
