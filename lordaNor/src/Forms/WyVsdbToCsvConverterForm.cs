/*
 * Converts a vsdb file to CSV through a small form. The load button opens the database and lists
 * the input elements of its first measurement configuration, all checked. The export button passes
 * the database, target path, chosen angle format preset and checked inputs to the vsdb-to-CSV
 * converter. Export does nothing until a database has been loaded and at least one input is
 * checked, and the form closes after a successful conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.WyBus;

namespace lordaNor.Forms
{
    internal class WyVsdbToCsvConverterForm : WyFormBase
    {
        private WyVsdbDatabase _database = null;
        private Button btnLoadVsdb;
        private CheckedListBox clbInputElements;
        private ComboBox cbAngleFormat;
        private TextBox tbFileName;
        private GroupBox gbSettings;
        private Label lblInputElements;
        private Label lblAngleFormat;
        private GroupBox gbVsdb;
        private Button btnExport;
        private string _dataBasseFileName = null;
        private IContainer components = null;

        public WyVsdbToCsvConverterForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            foreach (var format in WyAngleFormat.AngleFormatPresets)
            {
                this.cbAngleFormat.Items.Add(format);
            }

            // Preselecting the first preset gives the export a format without any user choice.
            this.cbAngleFormat.SelectedIndex = 0;

            // The list holds WyVsdbInputElement objects and shows their Name property.
            this.clbInputElements.DisplayMember = "Name";
        }

        private void btnLoadVsdb_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog()
            {
                Filter = "lordaNor VSDB|*.vsdb",
            };
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    _database = WyVsdbDatabase.CreateDatabaseForReading(ofd.FileName);
                    _dataBasseFileName = ofd.FileName;
                    this.tbFileName.Text = ofd.FileName;

                    // Only the first measurement configuration is read; a file without any makes
                    // this index throw, which ends in the catch below.
                    var config = _database.GetMeasurementConfigurations()[0];

                    this.clbInputElements.Items.Clear();
                    foreach (var element in config.InputElements)
                    {
                        int idx = this.clbInputElements.Items.Add(element);
                        // Every input starts checked, so exporting right after loading includes
                        // them all.
                        this.clbInputElements.SetItemChecked(idx, true);
                    }
                }
                catch (Exception ex)
                {
                    // Load failures are only logged as warnings, with no message to the user.
                    WyBus.WyDal.LogWarning(nameof(WyVsdbToCsvConverterForm), "Unhandled Exception: {0}", ex.ToString());
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (_database != null && clbInputElements.CheckedItems.Count > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog()
                {
                    Filter = "CSV File|*.csv",
                };
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    var inputs = new List<WyVsdbInputElement>();
                    // Checked items are collected in list order.
                    foreach (var input in this.clbInputElements.CheckedItems)
                    {
                        inputs.Add((WyVsdbInputElement)input);
                    }

                    Elements.OutputElements.UnifiedDataExport.WyDataExportVsdbToCsvConverter.Convert(_database, sfd.FileName, (WyDynamAngleFormatPreset)cbAngleFormat.SelectedItem, inputs);

                    MessageBox.Show(string.Format("VSDB file {0} converted to {1}", _dataBasseFileName, sfd.FileName), "VSDB converter");
                    this.Close();
                }
            }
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
            this.btnLoadVsdb = new System.Windows.Forms.Button();
            this.clbInputElements = new System.Windows.Forms.CheckedListBox();
            this.cbAngleFormat = new System.Windows.Forms.ComboBox();
            this.tbFileName = new System.Windows.Forms.TextBox();
            this.gbSettings = new System.Windows.Forms.GroupBox();
            this.lblInputElements = new System.Windows.Forms.Label();
            this.lblAngleFormat = new System.Windows.Forms.Label();
            this.gbVsdb = new System.Windows.Forms.GroupBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.gbSettings.SuspendLayout();
            this.gbVsdb.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLoadVsdb
            // 
            this.btnLoadVsdb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadVsdb.AutoSize = true;
            this.btnLoadVsdb.Location = new System.Drawing.Point(474, 19);
            this.btnLoadVsdb.Name = "btnLoadVsdb";
            this.btnLoadVsdb.Size = new System.Drawing.Size(92, 23);
            this.btnLoadVsdb.TabIndex = 0;
            this.btnLoadVsdb.Text = "Load VSDB File";
            this.btnLoadVsdb.UseVisualStyleBackColor = true;
            this.btnLoadVsdb.Click += new System.EventHandler(this.btnLoadVsdb_Click);
            // 
            // clbInputElements
            // 
            this.clbInputElements.FormattingEnabled = true;
            this.clbInputElements.Location = new System.Drawing.Point(12, 72);
            this.clbInputElements.Name = "clbInputElements";
            this.clbInputElements.Size = new System.Drawing.Size(248, 109);
            this.clbInputElements.TabIndex = 1;
            // 
            // cbAngleFormat
            // 
            this.cbAngleFormat.FormattingEnabled = true;
            this.cbAngleFormat.Location = new System.Drawing.Point(12, 32);
            this.cbAngleFormat.Name = "cbAngleFormat";
            this.cbAngleFormat.Size = new System.Drawing.Size(248, 21);
            this.cbAngleFormat.TabIndex = 2;
            // 
            // tbFileName
            // 
            this.tbFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFileName.Location = new System.Drawing.Point(12, 48);
            this.tbFileName.Name = "tbFileName";
            this.tbFileName.Size = new System.Drawing.Size(554, 20);
            this.tbFileName.TabIndex = 3;
            // 
            // gbSettings
            // 
            this.gbSettings.AutoSize = true;
            this.gbSettings.Controls.Add(this.lblInputElements);
            this.gbSettings.Controls.Add(this.lblAngleFormat);
            this.gbSettings.Controls.Add(this.cbAngleFormat);
            this.gbSettings.Controls.Add(this.clbInputElements);
            this.gbSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbSettings.Location = new System.Drawing.Point(3, 90);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new System.Drawing.Size(578, 200);
            this.gbSettings.TabIndex = 4;
            this.gbSettings.TabStop = false;
            this.gbSettings.Text = "Export Settings";
            // 
            // lblInputElements
            // 
            this.lblInputElements.AutoSize = true;
            this.lblInputElements.Location = new System.Drawing.Point(12, 56);
            this.lblInputElements.Name = "lblInputElements";
            this.lblInputElements.Size = new System.Drawing.Size(77, 13);
            this.lblInputElements.TabIndex = 4;
            this.lblInputElements.Text = "Input Elements";
            // 
            // lblAngleFormat
            // 
            this.lblAngleFormat.AutoSize = true;
            this.lblAngleFormat.Location = new System.Drawing.Point(12, 16);
            this.lblAngleFormat.Name = "lblAngleFormat";
            this.lblAngleFormat.Size = new System.Drawing.Size(69, 13);
            this.lblAngleFormat.TabIndex = 3;
            this.lblAngleFormat.Text = "Angle Format";
            // 
            // gbVsdb
            // 
            this.gbVsdb.AutoSize = true;
            this.gbVsdb.Controls.Add(this.tbFileName);
            this.gbVsdb.Controls.Add(this.btnLoadVsdb);
            this.gbVsdb.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbVsdb.Location = new System.Drawing.Point(3, 3);
            this.gbVsdb.Name = "gbVsdb";
            this.gbVsdb.Size = new System.Drawing.Size(578, 87);
            this.gbVsdb.TabIndex = 5;
            this.gbVsdb.TabStop = false;
            this.gbVsdb.Text = "VSDB File";
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnExport.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnExport.Location = new System.Drawing.Point(3, 315);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(578, 23);
            this.btnExport.TabIndex = 6;
            this.btnExport.Text = "Export to .csv";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // WyVsdbToCsvConverterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 341);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.gbSettings);
            this.Controls.Add(this.gbVsdb);
            this.MinimumSize = new System.Drawing.Size(16, 380);
            this.Name = "WyVsdbToCsvConverterForm";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "WyVsdbToCsvConverterForm";
            this.gbSettings.ResumeLayout(false);
            this.gbSettings.PerformLayout();
            this.gbVsdb.ResumeLayout(false);
            this.gbVsdb.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
