namespace lordaNor.Controls
{
    partial class WyDynamButton
    {
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.GroupBox title;
        private System.Windows.Forms.Button maximiseButton;
        private WyGraphControl graphControl;
        private System.Windows.Forms.Panel graphPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private Calsaria.Support.Controls.CollapsiblePanel collapsiblePanel1;
        private System.Windows.Forms.Label descriptionLabel;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyDynamButton));
            this.panel1 = new System.Windows.Forms.Panel();
            this.closeButton = new System.Windows.Forms.Button();
            this.startButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.editButton = new System.Windows.Forms.Button();
            this.title = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.collapsiblePanel1 = new Calsaria.Support.Controls.CollapsiblePanel();
            this.graphPanel = new System.Windows.Forms.Panel();
            this.maximiseButton = new System.Windows.Forms.Button();
            this.graphControl = new WyGraphControl();
            this.panel1.SuspendLayout();
            this.title.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.collapsiblePanel1.ContentArea.SuspendLayout();
            ((System.Windows.Forms.Control)this.collapsiblePanel1).SuspendLayout();
            this.graphPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.closeButton);
            this.panel1.Controls.Add(this.startButton);
            this.panel1.Controls.Add(this.stopButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Image = global::lordaNor.Properties.Resources.actionCancel;
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Image = global::lordaNor.Properties.Resources.actionStart;
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // stopButton
            // 
            resources.ApplyResources(this.stopButton, "stopButton");
            this.stopButton.Image = global::lordaNor.Properties.Resources.actionStop;
            this.stopButton.Name = "stopButton";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // editButton
            // 
            resources.ApplyResources(this.editButton, "editButton");
            this.editButton.Image = global::lordaNor.Properties.Resources.actionEdit;
            this.editButton.Name = "editButton";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // title
            // 
            resources.ApplyResources(this.title, "title");
            this.title.Controls.Add(this.collapsiblePanel1);
            this.title.Controls.Add(this.panel3);
            this.title.Name = "title";
            this.title.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.descriptionLabel);
            this.panel3.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.editButton);
            this.panel2.Controls.Add(this.panel1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // collapsiblePanel1
            // 
            this.collapsiblePanel1.AutoSizeModeContentPanel = System.Windows.Forms.AutoSizeMode.GrowOnly;
            // 
            // collapsiblePanel1.WorkingArea
            // 
            this.collapsiblePanel1.ContentArea.Controls.Add(this.graphPanel);
            resources.ApplyResources(this.collapsiblePanel1.ContentArea, "collapsiblePanel1.WorkingArea");
            this.collapsiblePanel1.ContentArea.Name = "WorkingArea";
            resources.ApplyResources(this.collapsiblePanel1, "collapsiblePanel1");
            this.collapsiblePanel1.HeaderBackColor = System.Drawing.SystemColors.Control;
            this.collapsiblePanel1.HeaderCellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            ((System.Windows.Forms.Control)this.collapsiblePanel1).Name = "collapsiblePanel1";
            // 
            // graphPanel
            // 
            this.graphPanel.Controls.Add(this.maximiseButton);
            this.graphPanel.Controls.Add(this.graphControl);
            resources.ApplyResources(this.graphPanel, "graphPanel");
            this.graphPanel.Name = "graphPanel";
            // 
            // maximiseButton
            // 
            this.maximiseButton.Image = global::lordaNor.Properties.Resources.actionZoomOut;
            resources.ApplyResources(this.maximiseButton, "maximiseButton");
            this.maximiseButton.Name = "maximiseButton";
            this.maximiseButton.UseVisualStyleBackColor = true;
            this.maximiseButton.Click += new System.EventHandler(this.maximiseButton_Click);
            // 
            // graphControl
            // 
            this.graphControl.AllowDrop = true;
            this.graphControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.graphControl, "graphControl");
            this.graphControl.EnableMouseWheelZoom = false;
            this.graphControl.ForeColor = System.Drawing.Color.Gainsboro;
            this.graphControl.Name = "graphControl";
            this.graphControl.Program = null;
            this.graphControl.ZoomFactor = 1D;
            // 
            // WyDynamButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.title);
            this.MinimumSize = new System.Drawing.Size(300, 0);
            this.Name = "WyDynamButton";
            this.panel1.ResumeLayout(false);
            this.title.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.collapsiblePanel1.ContentArea.ResumeLayout(false);
            ((System.Windows.Forms.Control)this.collapsiblePanel1).ResumeLayout(false);
            ((System.Windows.Forms.Control)this.collapsiblePanel1).PerformLayout();
            this.graphPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
