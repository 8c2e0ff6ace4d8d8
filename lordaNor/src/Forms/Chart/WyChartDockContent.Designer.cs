namespace lordaNor.Forms.Chart
{
    partial class WyChartDockContent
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyChartDockContent));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSaveImage = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnZoomOut = new System.Windows.Forms.ToolStripButton();
            this.btnScrollWindow = new System.Windows.Forms.ToolStripButton();
            this.ttbWindowTime = new Calsaria.Support.Controls.TimeUnitTextBox_ToolStripItem();
            this.btnScaleY = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ddbtnAngleUnit = new System.Windows.Forms.ToolStripDropDownButton();
            this.ddbtnTimeUnit = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.btnGridX = new System.Windows.Forms.ToolStripMenuItem();
            this.btnGridY = new System.Windows.Forms.ToolStripMenuItem();
            this.btnShowScale = new System.Windows.Forms.ToolStripButton();
            this.btnSplit = new System.Windows.Forms.ToolStripButton();
            this.cbSplitColumns = new System.Windows.Forms.ToolStripComboBox();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAutoRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnManualRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSaveImage,
            this.btnPrint,
            this.btnCopy,
            this.toolStripSeparator1,
            this.btnZoomOut,
            this.btnScrollWindow,
            this.ttbWindowTime,
            this.btnScaleY,
            this.toolStripSeparator3,
            this.ddbtnAngleUnit,
            this.ddbtnTimeUnit,
            this.toolStripSeparator2,
            this.toolStripSplitButton1,
            this.btnShowScale,
            this.btnSplit,
            this.cbSplitColumns,
            this.btnHelp,
            this.toolStripSeparator4,
            this.btnAutoRefresh,
            this.btnManualRefresh});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // btnSaveImage
            // 
            this.btnSaveImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSaveImage.Image = global::lordaNor.Properties.Resources.saveHS;
            resources.ApplyResources(this.btnSaveImage, "btnSaveImage");
            this.btnSaveImage.Name = "btnSaveImage";
            this.btnSaveImage.Click += new System.EventHandler(this.btnSaveImage_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrint.Image = global::lordaNor.Properties.Resources.PrintHS;
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCopy.Image = global::lordaNor.Properties.Resources.CopyHS;
            resources.ApplyResources(this.btnCopy, "btnCopy");
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Image = global::lordaNor.Properties.Resources.actionZoomOut;
            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // btnScrollWindow
            // 
            this.btnScrollWindow.Image = global::lordaNor.Properties.Resources.actionScrollWindow;
            resources.ApplyResources(this.btnScrollWindow, "btnScrollWindow");
            this.btnScrollWindow.Name = "btnScrollWindow";
            this.btnScrollWindow.Click += new System.EventHandler(this.btnScrollWindow_Click);
            // 
            // ttbWindowTime
            // 
            resources.ApplyResources(this.ttbWindowTime, "ttbWindowTime");
            this.ttbWindowTime.MaximumValue = 6048000000000D;
            this.ttbWindowTime.MinimumValue = 0D;
            this.ttbWindowTime.Name = "ttbWindowTime";
            this.ttbWindowTime.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.ttbWindowTime.Ticks = ((long)(0));
            this.ttbWindowTime.TimeSpan = System.TimeSpan.Parse("00:00:00");
            this.ttbWindowTime.TimeUnit = Calsaria.Support.Units.TimeUnit.Second;
            this.ttbWindowTime.Value = "0s";
            this.ttbWindowTime.ValueChanged += new System.EventHandler(this.ttbWindowTime_ValueChanged);
            // 
            // btnScaleY
            // 
            this.btnScaleY.CheckOnClick = true;
            this.btnScaleY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnScaleY.Image = global::lordaNor.Properties.Resources.actionScaleY;
            resources.ApplyResources(this.btnScaleY, "btnScaleY");
            this.btnScaleY.Name = "btnScaleY";
            this.btnScaleY.CheckedChanged += new System.EventHandler(this.btnScaleY_CheckedChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // ddbtnAngleUnit
            // 
            this.ddbtnAngleUnit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ddbtnAngleUnit, "ddbtnAngleUnit");
            this.ddbtnAngleUnit.Name = "ddbtnAngleUnit";
            // 
            // ddbtnTimeUnit
            // 
            this.ddbtnTimeUnit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ddbtnTimeUnit, "ddbtnTimeUnit");
            this.ddbtnTimeUnit.Name = "ddbtnTimeUnit";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnGridX,
            this.btnGridY});
            this.toolStripSplitButton1.Image = global::lordaNor.Properties.Resources.actionGrid;
            resources.ApplyResources(this.toolStripSplitButton1, "toolStripSplitButton1");
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // btnGridX
            // 
            this.btnGridX.CheckOnClick = true;
            this.btnGridX.Image = global::lordaNor.Properties.Resources.actionGridX;
            this.btnGridX.Name = "btnGridX";
            resources.ApplyResources(this.btnGridX, "btnGridX");
            this.btnGridX.CheckedChanged += new System.EventHandler(this.btnGridX_CheckedChanged);
            // 
            // btnGridY
            // 
            this.btnGridY.CheckOnClick = true;
            this.btnGridY.Image = global::lordaNor.Properties.Resources.actionGridY;
            this.btnGridY.Name = "btnGridY";
            resources.ApplyResources(this.btnGridY, "btnGridY");
            this.btnGridY.CheckedChanged += new System.EventHandler(this.btnGridY_CheckedChanged);
            // 
            // btnShowScale
            // 
            this.btnShowScale.Image = global::lordaNor.Properties.Resources.actionScale;
            resources.ApplyResources(this.btnShowScale, "btnShowScale");
            this.btnShowScale.Name = "btnShowScale";
            this.btnShowScale.CheckOnClick = true;
            this.btnShowScale.CheckedChanged += new System.EventHandler(this.btnShowScale_CheckedChanged);
            // 
            // btnSplit
            // 
            this.btnSplit.CheckOnClick = true;
            this.btnSplit.Image = global::lordaNor.Properties.Resources.actionSplit;
            resources.ApplyResources(this.btnSplit, "btnSplit");
            this.btnSplit.Name = "btnSplit";
            this.btnSplit.CheckedChanged += new System.EventHandler(this.btnSplit_CheckedChanged);
            // 
            // cbSplitColumns
            // 
            this.cbSplitColumns.Name = "cbSplitColumns";
            resources.ApplyResources(this.cbSplitColumns, "cbSplitColumns");
            this.cbSplitColumns.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox1_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnHelp.Image = global::lordaNor.Properties.Resources.Help;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // btnAutoRefresh
            // 
            this.btnAutoRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnAutoRefresh, "btnAutoRefresh");
            this.btnAutoRefresh.Name = "btnAutoRefresh";
            this.btnAutoRefresh.Click += new System.EventHandler(this.btnAutoRefresh_Click);
            // 
            // btnManualRefresh
            // 
            this.btnManualRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnManualRefresh, "btnManualRefresh");
            this.btnManualRefresh.Name = "btnManualRefresh";
            this.btnManualRefresh.Click += new System.EventHandler(this.btnManualRefresh_Click);
            // 
            // WyChartDockContent
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "WyChartDockContent";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WyChartDockContent_FormClosing);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnSaveImage;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripButton btnZoomOut;
        private System.Windows.Forms.ToolStripButton btnScrollWindow;
        private System.Windows.Forms.ToolStripButton btnScaleY;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripMenuItem btnGridX;
        private System.Windows.Forms.ToolStripMenuItem btnGridY;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnSplit;
        private Calsaria.Support.Controls.TimeUnitTextBox_ToolStripItem ttbWindowTime;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripButton btnShowScale;
        private System.Windows.Forms.ToolStripDropDownButton ddbtnAngleUnit;
        private System.Windows.Forms.ToolStripDropDownButton ddbtnTimeUnit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton btnAutoRefresh;
        private System.Windows.Forms.ToolStripButton btnManualRefresh;
        private System.Windows.Forms.ToolStripComboBox cbSplitColumns;
    }
}
