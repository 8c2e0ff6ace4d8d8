namespace lordaNor.Forms.Editor.Editors
{
  partial class WyDataExporterFilePathEditorControl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.textBoxFolder = new System.Windows.Forms.TextBox();
      this.textBoxFileName = new System.Windows.Forms.TextBox();
      this.groupBoxFolder = new System.Windows.Forms.GroupBox();
      this.btnBrowseFolder = new System.Windows.Forms.Button();
      this.groupBoxFileName = new System.Windows.Forms.GroupBox();
      this.labelFileExtension = new System.Windows.Forms.Label();
      this.groupBox = new System.Windows.Forms.GroupBox();
      this.buttonTime = new System.Windows.Forms.Button();
      this.buttonDate = new System.Windows.Forms.Button();
      this.buttonDocuments = new System.Windows.Forms.Button();
      this.buttonDesktop = new System.Windows.Forms.Button();
      this.buttonProjectDir = new System.Windows.Forms.Button();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.groupBoxFolder.SuspendLayout();
      this.groupBoxFileName.SuspendLayout();
      this.groupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // textBoxFolder
      // 
      this.textBoxFolder.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxFolder.Location = new System.Drawing.Point(3, 16);
      this.textBoxFolder.Name = "textBoxFolder";
      this.textBoxFolder.Size = new System.Drawing.Size(230, 20);
      this.textBoxFolder.TabIndex = 0;
      this.textBoxFolder.Enter += new System.EventHandler(this.Focus_Enter);
      // 
      // textBoxFileName
      // 
      this.textBoxFileName.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxFileName.Location = new System.Drawing.Point(3, 16);
      this.textBoxFileName.Name = "textBoxFileName";
      this.textBoxFileName.Size = new System.Drawing.Size(258, 20);
      this.textBoxFileName.TabIndex = 1;
      this.textBoxFileName.Enter += new System.EventHandler(this.Focus_Enter);
      // 
      // groupBoxFolder
      // 
      this.groupBoxFolder.AutoSize = true;
      this.groupBoxFolder.Controls.Add(this.textBoxFolder);
      this.groupBoxFolder.Controls.Add(this.btnBrowseFolder);
      this.groupBoxFolder.Dock = System.Windows.Forms.DockStyle.Top;
      this.groupBoxFolder.Location = new System.Drawing.Point(4, 4);
      this.groupBoxFolder.MinimumSize = new System.Drawing.Size(0, 50);
      this.groupBoxFolder.Name = "groupBoxFolder";
      this.groupBoxFolder.Size = new System.Drawing.Size(320, 50);
      this.groupBoxFolder.TabIndex = 2;
      this.groupBoxFolder.TabStop = false;
      this.groupBoxFolder.Text = "Folder";
      // 
      // btnBrowseFolder
      // 
      this.btnBrowseFolder.AutoSize = true;
      this.btnBrowseFolder.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnBrowseFolder.Dock = System.Windows.Forms.DockStyle.Right;
      this.btnBrowseFolder.Location = new System.Drawing.Point(233, 16);
      this.btnBrowseFolder.MinimumSize = new System.Drawing.Size(0, 21);
      this.btnBrowseFolder.Name = "btnBrowseFolder";
      this.btnBrowseFolder.Size = new System.Drawing.Size(84, 31);
      this.btnBrowseFolder.TabIndex = 1;
      this.btnBrowseFolder.Text = "Browse Folder";
      this.btnBrowseFolder.UseVisualStyleBackColor = true;
      this.btnBrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
      // 
      // groupBoxFileName
      // 
      this.groupBoxFileName.Controls.Add(this.textBoxFileName);
      this.groupBoxFileName.Controls.Add(this.labelFileExtension);
      this.groupBoxFileName.Dock = System.Windows.Forms.DockStyle.Top;
      this.groupBoxFileName.Location = new System.Drawing.Point(4, 54);
      this.groupBoxFileName.Name = "groupBoxFileName";
      this.groupBoxFileName.Size = new System.Drawing.Size(320, 40);
      this.groupBoxFileName.TabIndex = 3;
      this.groupBoxFileName.TabStop = false;
      this.groupBoxFileName.Text = "File Name";
      // 
      // labelFileExtension
      // 
      this.labelFileExtension.AutoSize = true;
      this.labelFileExtension.Dock = System.Windows.Forms.DockStyle.Right;
      this.labelFileExtension.Location = new System.Drawing.Point(261, 16);
      this.labelFileExtension.Name = "labelFileExtension";
      this.labelFileExtension.Size = new System.Drawing.Size(56, 13);
      this.labelFileExtension.TabIndex = 2;
      this.labelFileExtension.Text = ".Extension";
      this.labelFileExtension.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // groupBox
      // 
      this.groupBox.AutoSize = true;
      this.groupBox.Controls.Add(this.button2);
      this.groupBox.Controls.Add(this.button1);
      this.groupBox.Controls.Add(this.buttonTime);
      this.groupBox.Controls.Add(this.buttonDate);
      this.groupBox.Controls.Add(this.buttonDocuments);
      this.groupBox.Controls.Add(this.buttonDesktop);
      this.groupBox.Controls.Add(this.buttonProjectDir);
      this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox.Location = new System.Drawing.Point(4, 94);
      this.groupBox.Name = "groupBox";
      this.groupBox.Size = new System.Drawing.Size(320, 198);
      this.groupBox.TabIndex = 4;
      this.groupBox.TabStop = false;
      this.groupBox.Text = "Available Tags, click to insert";
      // 
      // buttonTime
      // 
      this.buttonTime.Dock = System.Windows.Forms.DockStyle.Top;
      this.buttonTime.Location = new System.Drawing.Point(3, 108);
      this.buttonTime.Name = "buttonTime";
      this.buttonTime.Size = new System.Drawing.Size(314, 23);
      this.buttonTime.TabIndex = 3;
      this.buttonTime.Text = "[Time]";
      this.buttonTime.UseVisualStyleBackColor = true;
      this.buttonTime.Click += new System.EventHandler(this.buttonClick);
      // 
      // buttonDate
      // 
      this.buttonDate.Dock = System.Windows.Forms.DockStyle.Top;
      this.buttonDate.Location = new System.Drawing.Point(3, 85);
      this.buttonDate.Name = "buttonDate";
      this.buttonDate.Size = new System.Drawing.Size(314, 23);
      this.buttonDate.TabIndex = 2;
      this.buttonDate.Text = "[Date]";
      this.buttonDate.UseVisualStyleBackColor = true;
      this.buttonDate.Click += new System.EventHandler(this.buttonClick);
      // 
      // buttonDocuments
      // 
      this.buttonDocuments.Dock = System.Windows.Forms.DockStyle.Top;
      this.buttonDocuments.Location = new System.Drawing.Point(3, 62);
      this.buttonDocuments.Name = "buttonDocuments";
      this.buttonDocuments.Size = new System.Drawing.Size(314, 23);
      this.buttonDocuments.TabIndex = 4;
      this.buttonDocuments.Text = "[Documents]";
      this.buttonDocuments.UseVisualStyleBackColor = true;
      this.buttonDocuments.Click += new System.EventHandler(this.buttonClick);
      // 
      // buttonDesktop
      // 
      this.buttonDesktop.Dock = System.Windows.Forms.DockStyle.Top;
      this.buttonDesktop.Location = new System.Drawing.Point(3, 39);
      this.buttonDesktop.Name = "buttonDesktop";
      this.buttonDesktop.Size = new System.Drawing.Size(314, 23);
      this.buttonDesktop.TabIndex = 1;
      this.buttonDesktop.Text = "[Desktop]";
      this.buttonDesktop.UseVisualStyleBackColor = true;
      this.buttonDesktop.Click += new System.EventHandler(this.buttonClick);
      // 
      // buttonProjectDir
      // 
      this.buttonProjectDir.Dock = System.Windows.Forms.DockStyle.Top;
      this.buttonProjectDir.Location = new System.Drawing.Point(3, 16);
      this.buttonProjectDir.Name = "buttonProjectDir";
      this.buttonProjectDir.Size = new System.Drawing.Size(314, 23);
      this.buttonProjectDir.TabIndex = 0;
      this.buttonProjectDir.Text = "[ProjectDir]";
      this.buttonProjectDir.UseVisualStyleBackColor = true;
      this.buttonProjectDir.Click += new System.EventHandler(this.buttonClick);
      // 
      // button1
      // 
      this.button1.Dock = System.Windows.Forms.DockStyle.Top;
      this.button1.Location = new System.Drawing.Point(3, 131);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(314, 23);
      this.button1.TabIndex = 5;
      this.button1.Text = "[LocalDate]";
      this.button1.UseVisualStyleBackColor = true;
      this.button1.Click += new System.EventHandler(this.buttonClick);
      // 
      // button2
      // 
      this.button2.Dock = System.Windows.Forms.DockStyle.Top;
      this.button2.Location = new System.Drawing.Point(3, 154);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(314, 23);
      this.button2.TabIndex = 6;
      this.button2.Text = "[LocalTime]";
      this.button2.UseVisualStyleBackColor = true;
      this.button2.Click += new System.EventHandler(this.buttonClick);
      // 
      // WyDataExporterFilePathEditorControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.AutoSize = true;
      this.Controls.Add(this.groupBox);
      this.Controls.Add(this.groupBoxFileName);
      this.Controls.Add(this.groupBoxFolder);
      this.Name = "WyDataExporterFilePathEditorControl";
      this.Padding = new System.Windows.Forms.Padding(4);
      this.Size = new System.Drawing.Size(328, 296);
      this.groupBoxFolder.ResumeLayout(false);
      this.groupBoxFolder.PerformLayout();
      this.groupBoxFileName.ResumeLayout(false);
      this.groupBoxFileName.PerformLayout();
      this.groupBox.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TextBox textBoxFolder;
    private System.Windows.Forms.TextBox textBoxFileName;
    private System.Windows.Forms.GroupBox groupBoxFolder;
    private System.Windows.Forms.Button btnBrowseFolder;
    private System.Windows.Forms.GroupBox groupBoxFileName;
    private System.Windows.Forms.Label labelFileExtension;
    private System.Windows.Forms.GroupBox groupBox;
    private System.Windows.Forms.Button buttonTime;
    private System.Windows.Forms.Button buttonDate;
    private System.Windows.Forms.Button buttonDesktop;
    private System.Windows.Forms.Button buttonProjectDir;
    private System.Windows.Forms.Button buttonDocuments;
    private System.Windows.Forms.Button button2;
    private System.Windows.Forms.Button button1;
  }
}
