using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.DisplayElements;

namespace lordaNor.Forms.Editor
{
    class WySelectImageHolderForm : WyFormBase
    {
        private lordaNor.Elements.OutputElements.DisplayElements.WyImage.ImageHolder _imageHolder;
        private System.Windows.Forms.ListBox lbInternalImage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox gbPreview;
        private System.Windows.Forms.PictureBox preview;
        private System.Windows.Forms.GroupBox gbFromFile;
        private System.Windows.Forms.TextBox filePath;
        private System.Windows.Forms.Button loadFromFile;
        private System.Windows.Forms.RadioButton rbInternalImage;
        private System.Windows.Forms.RadioButton rbFromFile;
        private System.Windows.Forms.Button buttonOk;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WyImage.ImageHolder ImageHolder
        {
            get
            {
                return _imageHolder;
            }
            set
            {
                _imageHolder = value;
                this.preview.Image = _imageHolder.Image;
                if (this.preview.Size.Height < _imageHolder.Image.Size.Height || this.preview.Size.Width < _imageHolder.Image.Size.Width)
                {
                    this.preview.SizeMode = PictureBoxSizeMode.Zoom;
                }
                else
                {
                    this.preview.SizeMode = PictureBoxSizeMode.CenterImage;
                }
            }

        }
        public WySelectImageHolderForm(WyImage.ImageHolder imageHolder)
        {
            InitializeComponent();
            this.ImageHolder = imageHolder;
        }


        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.lbInternalImage.DisplayMember = "Path";
            foreach (WyImage.InternalImage iImage in WyImage.ImageHolder.InternalImages)
            {
                this.lbInternalImage.Items.Add(iImage);
                if (iImage.Equals(this.ImageHolder))
                {
                    this.lbInternalImage.SelectedItem = iImage;
                }
            }
            if (this.lbInternalImage.SelectedItem == null)
            {
                filePath.Text = this.ImageHolder.Path;
            }
        }

        private void filePath_TextChanged(object sender, System.EventArgs e)
        {
            if (this.rbFromFile.Checked)
            {
                rbFromFile_CheckedChanged(sender, e);
            }
            else
            {
                this.rbFromFile.Checked = true;
            }
        }

        private void lbInternalImage_SelectedValueChanged(object sender, System.EventArgs e)
        {
            this.rbInternalImage.Checked = true;
            if (this.lbInternalImage.SelectedItem != null)
            {
                this.ImageHolder = this.lbInternalImage.SelectedItem as WyImage.ImageHolder;
                this.preview.Image = this.ImageHolder.Image;
            }

        }

        private void loadFromFile_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.FileName = filePath.Text;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filePath.Text = ofd.FileName;
                this.lbInternalImage.SelectedItem = null;
            }
            this.rbFromFile.Checked = true;
        }

        private void rbFromFile_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbFromFile.Checked)
            {
                if (System.IO.File.Exists(filePath.Text))
                {
                    try
                    {
                        this.ImageHolder = new WyImage.ImageHolder { Path = filePath.Text };
                    }
                    catch (System.OutOfMemoryException)
                    {
                        System.Windows.Forms.MessageBox.Show("Selected file was not an image or is an unsupported image type.");
                    }
                }
            }
        }

        private void rbInternalImage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbInternalImage.Checked)
            {
                if (this.lbInternalImage.SelectedItem != null)
                {
                    this.ImageHolder = this.lbInternalImage.SelectedItem as WyImage.ImageHolder;
                    this.preview.Image = this.ImageHolder.Image;
                }
            }
        }

        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WySelectImageHolderForm));
            this.lbInternalImage = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbInternalImage = new System.Windows.Forms.RadioButton();
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.preview = new System.Windows.Forms.PictureBox();
            this.gbFromFile = new System.Windows.Forms.GroupBox();
            this.loadFromFile = new System.Windows.Forms.Button();
            this.filePath = new System.Windows.Forms.TextBox();
            this.rbFromFile = new System.Windows.Forms.RadioButton();
            this.buttonOk = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.gbPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.preview)).BeginInit();
            this.gbFromFile.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.lbInternalImage, "lbInternalImage");
            this.lbInternalImage.FormattingEnabled = true;
            this.lbInternalImage.Name = "lbInternalImage";
            this.lbInternalImage.SelectedValueChanged += new System.EventHandler(this.lbInternalImage_SelectedValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbInternalImage);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbInternalImage
            // 
            resources.ApplyResources(this.rbInternalImage, "rbInternalImage");
            this.rbInternalImage.Name = "rbInternalImage";
            this.rbInternalImage.TabStop = true;
            this.rbInternalImage.UseVisualStyleBackColor = true;
            this.rbInternalImage.CheckedChanged += new System.EventHandler(this.rbInternalImage_CheckedChanged);
            // 
            // gbPreview
            // 
            resources.ApplyResources(this.gbPreview, "gbPreview");
            this.gbPreview.Controls.Add(this.preview);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.TabStop = false;
            // 
            // preview
            // 
            resources.ApplyResources(this.preview, "preview");
            this.preview.Name = "preview";
            this.preview.TabStop = false;
            // 
            // gbFromFile
            // 
            this.gbFromFile.Controls.Add(this.loadFromFile);
            this.gbFromFile.Controls.Add(this.filePath);
            resources.ApplyResources(this.gbFromFile, "gbFromFile");
            this.gbFromFile.Name = "gbFromFile";
            this.gbFromFile.TabStop = false;
            // 
            // loadFromFile
            // 
            resources.ApplyResources(this.loadFromFile, "loadFromFile");
            this.loadFromFile.Name = "loadFromFile";
            this.loadFromFile.UseVisualStyleBackColor = true;
            this.loadFromFile.Click += new System.EventHandler(this.loadFromFile_Click);
            // 
            // filePath
            // 
            resources.ApplyResources(this.filePath, "filePath");
            this.filePath.Name = "filePath";
            this.filePath.TextChanged += new System.EventHandler(this.filePath_TextChanged);
            // 
            // rbFromFile
            // 
            resources.ApplyResources(this.rbFromFile, "rbFromFile");
            this.rbFromFile.Name = "rbFromFile";
            this.rbFromFile.TabStop = true;
            this.rbFromFile.UseVisualStyleBackColor = true;
            this.rbFromFile.CheckedChanged += new System.EventHandler(this.rbFromFile_CheckedChanged);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // WySelectImageHolderForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.rbFromFile);
            this.Controls.Add(this.rbInternalImage);
            this.Controls.Add(this.gbFromFile);
            this.Controls.Add(this.gbPreview);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WySelectImageHolderForm";
            this.groupBox1.ResumeLayout(false);
            this.gbPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.preview)).EndInit();
            this.gbFromFile.ResumeLayout(false);
            this.gbFromFile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
