namespace lordaNor.Forms.Editor.Editors
{
    partial class WyDataExporterValueNamesEditorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.labelCount = new System.Windows.Forms.Label();
            this.numberOfValues = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.ValueNames = new System.Windows.Forms.DataGridView();
            this.colValueId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValueNames = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.numberOfValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValueNames)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCount
            // 
            this.labelCount.AutoSize = true;
            this.labelCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCount.Location = new System.Drawing.Point(0, 0);
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(90, 13);
            this.labelCount.TabIndex = 0;
            this.labelCount.Text = "Number of values";
            // 
            // numberOfValues
            // 
            this.numberOfValues.Dock = System.Windows.Forms.DockStyle.Top;
            this.numberOfValues.Location = new System.Drawing.Point(0, 13);
            this.numberOfValues.Name = "numberOfValues";
            this.numberOfValues.Size = new System.Drawing.Size(432, 20);
            this.numberOfValues.TabIndex = 1;
            this.numberOfValues.ValueChanged += new System.EventHandler(this.numberOfValues_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(0, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Value Names";
            // 
            // ValueNames
            // 
            this.ValueNames.AllowUserToAddRows = false;
            this.ValueNames.AllowUserToDeleteRows = false;
            this.ValueNames.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ValueNames.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ValueNames.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colValueId,
            this.colValueNames});
            this.ValueNames.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValueNames.Location = new System.Drawing.Point(0, 46);
            this.ValueNames.Name = "ValueNames";
            this.ValueNames.RowHeadersVisible = false;
            this.ValueNames.Size = new System.Drawing.Size(432, 164);
            this.ValueNames.TabIndex = 3;
            // 
            // colValueId
            // 
            this.colValueId.HeaderText = "Value #";
            this.colValueId.Name = "colValueId";
            this.colValueId.ReadOnly = true;
            // 
            // colValueNames
            // 
            this.colValueNames.HeaderText = "Name";
            this.colValueNames.Name = "colValueNames";
            // 
            // WyDataExporterValueNamesEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ValueNames);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numberOfValues);
            this.Controls.Add(this.labelCount);
            this.Name = "WyDataExporterValueNamesEditorControl";
            this.Size = new System.Drawing.Size(432, 210);
            ((System.ComponentModel.ISupportInitialize)(this.numberOfValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValueNames)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelCount;
        private System.Windows.Forms.NumericUpDown numberOfValues;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView ValueNames;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValueId;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValueNames;
    }
}
