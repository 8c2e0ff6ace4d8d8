namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
	partial class WyExportModeControlManual
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyExportModeControlManual));
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.labelFolderName = new System.Windows.Forms.Label();
			this.buttonOpenFolder = new System.Windows.Forms.Button();
			this.labelDataExporterName = new System.Windows.Forms.Label();
			this.panelControls = new System.Windows.Forms.Panel();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panelControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panelControls);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.labelFolderName);
			this.panel3.Controls.Add(this.buttonOpenFolder);
			this.panel3.Controls.Add(this.labelDataExporterName);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// labelFolderName
			// 
			resources.ApplyResources(this.labelFolderName, "labelFolderName");
			this.labelFolderName.Name = "labelFolderName";
			// 
			// buttonOpenFolder
			// 
			resources.ApplyResources(this.buttonOpenFolder, "buttonOpenFolder");
			this.buttonOpenFolder.Name = "buttonOpenFolder";
			this.buttonOpenFolder.UseVisualStyleBackColor = true;
			this.buttonOpenFolder.Click += new System.EventHandler(this.buttonOpenFolder_Click);
			// 
			// labelDataExporterName
			// 
			resources.ApplyResources(this.labelDataExporterName, "labelDataExporterName");
			this.labelDataExporterName.Name = "labelDataExporterName";
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.buttonBack);
			this.panelControls.Controls.Add(this.buttonNext);
			resources.ApplyResources(this.panelControls, "panelControls");
			this.panelControls.Name = "panelControls";
			// 
			// buttonBack
			// 
			resources.ApplyResources(this.buttonBack, "buttonBack");
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.UseVisualStyleBackColor = true;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeColumns = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.EnableHeadersVisualStyles = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			// 
			// WyExportModeControlManual
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.panel1);
			this.Name = "WyExportModeControlManual";
			resources.ApplyResources(this, "$this");
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panelControls.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label labelFolderName;
		private System.Windows.Forms.Button buttonOpenFolder;
		private System.Windows.Forms.Label labelDataExporterName;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.DataGridView dataGridView;
	}
}
