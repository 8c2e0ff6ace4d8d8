/*
 * Shows the stored values of one measurement from a vsdb database as a read-only grid, with one
 * column per input element and one row per value name. The grid is built only in the angle-unit
 * combo's change handler, and OnLoad triggers the first build by selecting the first format
 * preset. Each change rebuilds the grid with values formatted by the newly chosen preset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements;

namespace lordaNor.Forms
{
    /// <summary>
    /// Form to show the values saved in a .vsdb file
    /// </summary>
    internal class WyShowStoredValuesForm : WyFormBase
    {
        private readonly WyVsdbDatabase _database;
        private readonly long _measurementId;
        private DataGridView dataGridView;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel1;
        private ToolStripComboBox tsiAngleUnit;
        private IContainer components = null;

        /// <summary>
        /// initializing
        /// </summary>
        /// <param name="database">vsdb database</param>
        /// <param name="measurementId">id of the measurement to show</param>
        public WyShowStoredValuesForm(WyVsdbDatabase database, long measurementId)
        {
            _database = database;
            _measurementId = measurementId;
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Setting SelectedIndex raises SelectedIndexChanged and so fills the grid for the
            // first time; an empty preset list would make this assignment throw.
            this.tsiAngleUnit.Items.AddRange(WyAngleFormat.AngleFormatPresets.ToArray());
            this.tsiAngleUnit.SelectedIndex = 0;
        }

        private void selectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tsiAngleUnit.SelectedItem is WyDynamAngleFormatPreset format)
            {
                // Cleared before rebuilding so a format change does not append a second set of
                // columns and rows.
                this.dataGridView.Columns.Clear();
                this.dataGridView.Rows.Clear();

                WyVsdbMeasurementConfiguration configuration = _database.GetMeasurementConfiguration(_measurementId);
                // Only constant-mode measurements are filled; for any other mode the grid stays
                // empty after the clear.
                if (configuration.MeasurementMode == WyVsdbMeasurementMode.Constant)
                {
                    foreach (WyVsdbInputElement inputElement in configuration.InputElements)
                    {
                        this.dataGridView.Columns.Add(inputElement.Name, inputElement.Name);
                    }

                    foreach (WyVsdbValueName valueName in configuration.ValueNames)
                    {
                        int index = this.dataGridView.Rows.Add();
                        this.dataGridView.Rows[index].HeaderCell.Value = valueName.ValueName;

                        // Columns were added in the same InputElements order, so this counter is
                        // the column index. For 2 inputs and 3 value names the grid gets 3 rows of
                        // 2 cells.
                        int numInputElement = 0;
                        foreach (WyVsdbInputElement inputElement in configuration.InputElements)
                        {
                            this.dataGridView[numInputElement, index].Value = format.ToString(configuration[inputElement, valueName].Value, false);
                            numInputElement++;
                        }
                    }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyShowStoredValuesForm));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsiAngleUnit = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dataGridView);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tsiAngleUnit});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // tsiAngleUnit
            // 
            this.tsiAngleUnit.Name = "tsiAngleUnit";
            resources.ApplyResources(this.tsiAngleUnit, "tsiAngleUnit");
            this.tsiAngleUnit.SelectedIndexChanged += new System.EventHandler(this.selectedIndexChanged);
            // 
            // WyShowStoredValuesForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "WyShowStoredValuesForm";
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
