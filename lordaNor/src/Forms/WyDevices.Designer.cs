namespace lordaNor.Forms
{
    partial class WyDevices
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyDevices));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grdDevices = new System.Windows.Forms.DataGridView();
            this.status = new System.Windows.Forms.DataGridViewImageColumn();
            this.device = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.icon = new System.Windows.Forms.DataGridViewImageColumn();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.action = new System.Windows.Forms.DataGridViewButtonColumn();
            this.used = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.url = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ltButtonBar = new System.Windows.Forms.TableLayoutPanel();
            this.btnSearchDevices = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnAddDevice = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlSearchPending = new System.Windows.Forms.Panel();
            this.tblLayoutPendingSearch = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancelSearch = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblPendingSearchText = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDevices)).BeginInit();
            this.ltButtonBar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlSearchPending.SuspendLayout();
            this.tblLayoutPendingSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.grdDevices, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ltButtonBar, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlSearchPending, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(968, 454);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // grdDevices
            // 
            this.grdDevices.AllowUserToAddRows = false;
            this.grdDevices.AllowUserToDeleteRows = false;
            this.grdDevices.AllowUserToResizeRows = false;
            this.grdDevices.BackgroundColor = System.Drawing.Color.White;
            this.grdDevices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDevices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.status,
            this.device,
            this.icon,
            this.name,
            this.description,
            this.action,
            this.used,
            this.url});
            this.grdDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDevices.Location = new System.Drawing.Point(3, 83);
            this.grdDevices.Name = "grdDevices";
            this.grdDevices.RowHeadersVisible = false;
            this.grdDevices.Size = new System.Drawing.Size(962, 288);
            this.grdDevices.TabIndex = 0;
            this.grdDevices.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grdDevices_CellBeginEdit);
            this.grdDevices.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevices_CellContentClick);
            this.grdDevices.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdDevices_CellEndEdit);
            // 
            // status
            // 
            this.status.HeaderText = "";
            this.status.MinimumWidth = 40;
            this.status.Name = "status";
            this.status.Width = 40;
            // 
            // device
            // 
            this.device.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.device.DisplayStyleForCurrentCellOnly = true;
            this.device.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.device.HeaderText = "Device";
            this.device.Name = "device";
            this.device.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.device.Width = 200;
            // 
            // icon
            // 
            this.icon.HeaderText = "";
            this.icon.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.icon.Name = "icon";
            // 
            // name
            // 
            this.name.HeaderText = "Input Element Name";
            this.name.Name = "name";
            this.name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.name.Width = 120;
            // 
            // description
            // 
            this.description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.description.HeaderText = "Description";
            this.description.Name = "description";
            this.description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // action
            // 
            this.action.HeaderText = "";
            this.action.Name = "action";
            this.action.Text = "Remove";
            this.action.UseColumnTextForButtonValue = true;
            // 
            // used
            // 
            this.used.HeaderText = "Used in programs:";
            this.used.Name = "used";
            this.used.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.used.ToolTipText = "Used in programs within current Project";
            // 
            // url
            // 
            this.url.HeaderText = "Measuring channel URL";
            this.url.Name = "url";
            this.url.ReadOnly = true;
            this.url.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ltButtonBar
            // 
            this.ltButtonBar.ColumnCount = 6;
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.ltButtonBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.ltButtonBar.Controls.Add(this.btnSearchDevices, 3, 0);
            this.ltButtonBar.Controls.Add(this.btnOk, 4, 0);
            this.ltButtonBar.Controls.Add(this.btnAddDevice, 0, 0);
            this.ltButtonBar.Controls.Add(this.btnCancel, 5, 0);
            this.ltButtonBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ltButtonBar.Location = new System.Drawing.Point(3, 417);
            this.ltButtonBar.Name = "ltButtonBar";
            this.ltButtonBar.RowCount = 1;
            this.ltButtonBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ltButtonBar.Size = new System.Drawing.Size(962, 34);
            this.ltButtonBar.TabIndex = 2;
            // 
            // btnSearchDevices
            // 
            this.btnSearchDevices.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSearchDevices.Image = global::lordaNor.Properties.Resources.ZoomHS;
            this.btnSearchDevices.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearchDevices.Location = new System.Drawing.Point(522, 3);
            this.btnSearchDevices.Name = "btnSearchDevices";
            this.btnSearchDevices.Size = new System.Drawing.Size(137, 28);
            this.btnSearchDevices.TabIndex = 6;
            this.btnSearchDevices.Text = "Refresh Device List";
            this.btnSearchDevices.UseVisualStyleBackColor = true;
            this.btnSearchDevices.Click += new System.EventHandler(this.btnSearchDevices_Click);
            // 
            // btnOk
            // 
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOk.Location = new System.Drawing.Point(672, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(137, 28);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnAddDevice
            // 
            this.btnAddDevice.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnAddDevice.Image = global::lordaNor.Properties.Resources.buttonAdd;
            this.btnAddDevice.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddDevice.Location = new System.Drawing.Point(3, 3);
            this.btnAddDevice.Name = "btnAddDevice";
            this.btnAddDevice.Size = new System.Drawing.Size(137, 28);
            this.btnAddDevice.TabIndex = 4;
            this.btnAddDevice.Text = "Add Sensor";
            this.btnAddDevice.UseVisualStyleBackColor = true;
            this.btnAddDevice.Click += new System.EventHandler(this.btnAddDevice_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(815, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(137, 28);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(962, 74);
            this.panel1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(577, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Each row represents a input element in the diagram. Assign a wyBus MeasurementChannel to each of the input elements.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(318, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Map your calsaria devices to input elements";
            // 
            // pnlSearchPending
            // 
            this.pnlSearchPending.Controls.Add(this.tblLayoutPendingSearch);
            this.pnlSearchPending.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSearchPending.Location = new System.Drawing.Point(3, 377);
            this.pnlSearchPending.Name = "pnlSearchPending";
            this.pnlSearchPending.Size = new System.Drawing.Size(962, 34);
            this.pnlSearchPending.TabIndex = 4;
            // 
            // tblLayoutPendingSearch
            // 
            this.tblLayoutPendingSearch.ColumnCount = 3;
            this.tblLayoutPendingSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tblLayoutPendingSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutPendingSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 137F));
            this.tblLayoutPendingSearch.Controls.Add(this.btnCancelSearch, 2, 0);
            this.tblLayoutPendingSearch.Controls.Add(this.pictureBox1, 0, 0);
            this.tblLayoutPendingSearch.Controls.Add(this.lblPendingSearchText, 1, 0);
            this.tblLayoutPendingSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutPendingSearch.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutPendingSearch.Name = "tblLayoutPendingSearch";
            this.tblLayoutPendingSearch.RowCount = 1;
            this.tblLayoutPendingSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutPendingSearch.Size = new System.Drawing.Size(962, 34);
            this.tblLayoutPendingSearch.TabIndex = 0;
            // 
            // btnCancelSearch
            // 
            this.btnCancelSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelSearch.Location = new System.Drawing.Point(828, 3);
            this.btnCancelSearch.Name = "btnCancelSearch";
            this.btnCancelSearch.Size = new System.Drawing.Size(131, 28);
            this.btnCancelSearch.TabIndex = 0;
            this.btnCancelSearch.Text = "Stop Refresh";
            this.btnCancelSearch.UseVisualStyleBackColor = true;
            this.btnCancelSearch.Click += new System.EventHandler(this.btnCancelSearch_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::lordaNor.Properties.Resources.Csearch_001;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(34, 28);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // lblPendingSearchText
            // 
            this.lblPendingSearchText.AutoSize = true;
            this.lblPendingSearchText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPendingSearchText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPendingSearchText.Location = new System.Drawing.Point(43, 0);
            this.lblPendingSearchText.Name = "lblPendingSearchText";
            this.lblPendingSearchText.Size = new System.Drawing.Size(779, 34);
            this.lblPendingSearchText.TabIndex = 2;
            this.lblPendingSearchText.Text = "Search for devices is pending";
            this.lblPendingSearchText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WyDevices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(968, 454);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WyDevices";
            this.Text = "lordaNor MyDevices";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WyDevices_FormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDevices)).EndInit();
            this.ltButtonBar.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlSearchPending.ResumeLayout(false);
            this.tblLayoutPendingSearch.ResumeLayout(false);
            this.tblLayoutPendingSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridView grdDevices;
        private System.Windows.Forms.TableLayoutPanel ltButtonBar;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnAddDevice;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSearchDevices;
        private System.Windows.Forms.DataGridViewImageColumn status;
        private System.Windows.Forms.DataGridViewComboBoxColumn device;
        private System.Windows.Forms.DataGridViewImageColumn icon;
        private System.Windows.Forms.DataGridViewTextBoxColumn name;
        private System.Windows.Forms.DataGridViewTextBoxColumn description;
        private System.Windows.Forms.DataGridViewButtonColumn action;
        private System.Windows.Forms.DataGridViewTextBoxColumn used;
        private System.Windows.Forms.DataGridViewTextBoxColumn url;
        private System.Windows.Forms.Panel pnlSearchPending;
        private System.Windows.Forms.TableLayoutPanel tblLayoutPendingSearch;
        private System.Windows.Forms.Button btnCancelSearch;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblPendingSearchText;
    }
}
