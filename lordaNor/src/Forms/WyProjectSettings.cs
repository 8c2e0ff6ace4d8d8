/*
 * Edits the settings of a project: its description, whether the main window shows the TorleRen
 * analyse pane and the angle format its values are shown in. The name is the project file's name
 * and is shown only. OK marks the project as changed.
 */
using System;
using System.Windows.Forms;

namespace lordaNor.Forms
{
    internal class WyProjectSettings : WyFormBase
    {
        /// <summary>
        /// The project is edited in place. Nothing is written to it unless OK is clicked.
        /// </summary>
        private readonly WyProject _project;

        private TableLayoutPanel tableLayoutPanel;
        private Label lblName;
        private TextBox tbName;
        private Label lblDescription;
        private TextBox tbDescription;
        private Label lblAngleFormat;
        private ComboBox cbAngleFormat;
        private CheckBox cbShowTorlerenAnalyseButton;
        private FlowLayoutPanel panelButtons;
        private Button btnOk;
        private Button btnCancel;

        public WyProjectSettings(WyProject project)
        {
            _project = project;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The name is filled for display only; btnOk_Click never copies it back.
            tbName.Text = _project.Name;
            tbDescription.Text = _project.Description;
            cbShowTorlerenAnalyseButton.Checked = _project.ShowTorlerenAnalyseButton;
            foreach (var preset in WyAngleFormat.AngleFormatPresets)
            {
                cbAngleFormat.Items.Add(preset);
            }
            // If the project's preset is not among the listed presets, nothing is selected, and OK
            // then leaves the project's preset as it was.
            cbAngleFormat.SelectedItem = _project.AngleFormatPreset;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            _project.Description = tbDescription.Text;
            _project.ShowTorlerenAnalyseButton = cbShowTorlerenAnalyseButton.Checked;
            // The pattern test also fails when SelectedItem is null, so an empty selection never
            // clears the stored preset.
            if (cbAngleFormat.SelectedItem is WyDynamAngleFormatPreset preset)
            {
                _project.AngleFormatPreset = preset;
            }
            // The project is marked changed on every OK, even if no value differs from before.
            _project.SetProjectChanged();

            // Setting DialogResult closes the modal dialog. Cancel closes through its button's own
            // DialogResult and writes nothing.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.lblAngleFormat = new System.Windows.Forms.Label();
            this.cbAngleFormat = new System.Windows.Forms.ComboBox();
            this.cbShowTorlerenAnalyseButton = new System.Windows.Forms.CheckBox();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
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
            this.tableLayoutPanel.Controls.Add(this.lblName, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lblDescription, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lblAngleFormat, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.cbAngleFormat, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.cbShowTorlerenAnalyseButton, 1, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // lblName
            // 
            this.lblName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblName.AutoSize = true;
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            // 
            // tbName
            // 
            this.tbName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbName.Name = "tbName";
            this.tbName.ReadOnly = true;
            this.tbName.TabStop = false;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Description:";
            // 
            // tbDescription
            // 
            this.tbDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbDescription.TabIndex = 0;
            // 
            // lblAngleFormat
            // 
            this.lblAngleFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAngleFormat.AutoSize = true;
            this.lblAngleFormat.Name = "lblAngleFormat";
            this.lblAngleFormat.Text = "Angle format:";
            // 
            // cbAngleFormat
            // 
            this.cbAngleFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbAngleFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAngleFormat.Name = "cbAngleFormat";
            this.cbAngleFormat.TabIndex = 1;
            // 
            // cbShowTorlerenAnalyseButton
            // 
            this.cbShowTorlerenAnalyseButton.AutoSize = true;
            this.cbShowTorlerenAnalyseButton.Name = "cbShowTorlerenAnalyseButton";
            this.cbShowTorlerenAnalyseButton.TabIndex = 2;
            this.cbShowTorlerenAnalyseButton.Text = "Show the TorleRen analyse pane in the main window";
            this.cbShowTorlerenAnalyseButton.UseVisualStyleBackColor = true;
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            // 
            // btnOk
            // 
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // WyProjectSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 240);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.panelButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WyProjectSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project settings";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
