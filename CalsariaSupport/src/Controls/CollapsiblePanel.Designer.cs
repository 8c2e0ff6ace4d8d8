using Calsaria.Support.Properties;

namespace Calsaria.Support.Controls
{
    using Resources = Calsaria.Support.Properties.Resources;

    partial class CollapsiblePanel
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && content != null && !this.Controls.Contains(content))
            {
                content.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.title = new System.Windows.Forms.Label();
            this.icon = new System.Windows.Forms.PictureBox();
            this.content = new System.Windows.Forms.Panel();
            this.header = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
            this.header.SuspendLayout();
            this.SuspendLayout();
            // 
            // title
            // 
            this.title.AutoSize = true;
            this.title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.title.Location = new System.Drawing.Point(25, 0);
            this.title.Name = "title";
            this.title.Size = new System.Drawing.Size(116, 22);
            this.title.TabIndex = 1;
            this.title.Text = "label1";
            this.title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.title.Click += new System.EventHandler(this.header_Click);
            // 
            // icon
            // 
            this.icon.Image = Resources.arrows_up;
            this.icon.Location = new System.Drawing.Point(3, 3);
            this.icon.MinimumSize = new System.Drawing.Size(16, 16);
            this.icon.Name = "icon";
            this.icon.Size = new System.Drawing.Size(16, 16);
            this.icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.icon.TabIndex = 0;
            this.icon.TabStop = false;
            this.icon.Click += new System.EventHandler(this.header_Click);
            // 
            // content
            // 
            this.content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.content.Location = new System.Drawing.Point(2, 24);
            this.content.Name = "content";
            this.content.Padding = new System.Windows.Forms.Padding(2);
            this.content.Size = new System.Drawing.Size(144, 122);
            this.content.TabIndex = 1;
            // 
            // header
            // 
            this.header.AutoSize = true;
            this.header.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.header.BackColor = System.Drawing.SystemColors.ControlLight;
            this.header.ColumnCount = 2;
            this.header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.header.Controls.Add(this.title, 1, 0);
            this.header.Controls.Add(this.icon, 0, 0);
            this.header.Dock = System.Windows.Forms.DockStyle.Top;
            this.header.Location = new System.Drawing.Point(2, 2);
            this.header.Name = "header";
            this.header.RowCount = 1;
            this.header.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.header.Size = new System.Drawing.Size(144, 22);
            this.header.TabIndex = 0;
            // 
            // CollapsiblePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.content);
            this.Controls.Add(this.header);
            this.Name = "CollapsiblePanel";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(148, 148);
            ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
            this.header.ResumeLayout(false);
            this.header.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox icon;
        private System.Windows.Forms.Panel content;
        private System.Windows.Forms.Label title;
        private System.Windows.Forms.TableLayoutPanel header;
        private int _originalHeight;
    }
}
