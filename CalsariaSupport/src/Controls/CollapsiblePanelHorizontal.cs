/*
 * Provides a bordered panel whose content area sits beside a left-docked header strip and can be
 * folded away horizontally. Clicking the header or its arrow icon flips Collapsed. Collapsing
 * removes the content panel from Controls and shrinks the width to the header plus margins, and
 * expanding restores both. The header paints Title rotated a quarter turn so it reads down the
 * strip below the icon. Dispose covers the case where content is detached while collapsed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Calsaria.Support.Properties;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    using Resources = Calsaria.Support.Properties.Resources;

    [Designer(typeof(CollapsiblePanelDesigner))]
    public class CollapsiblePanelHorizontal : UserControl
    {
        private bool _collapsed = false;
        private string _title;
        /// <summary>
        /// Width recorded at the moment of collapsing and written back on expand; it means nothing
        /// while the panel is expanded.
        /// </summary>
        int _originalWidth;

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool Collapsed
        {
            get => _collapsed;
            set
            {
                // Only a real state change touches layout, so assigning true twice cannot
                // overwrite _originalWidth with the already collapsed width.
                if (_collapsed != value)
                {
                    _collapsed = value;

                    if (_collapsed)
                    {
                        _originalWidth = Width;
                        Controls.Remove(ContentArea);
                        // Example: a 22-pixel header with a margin of 3 on each side leaves a
                        // collapsed width of 28.
                        Width = header.Width + Margin.Horizontal;
                    }
                    else
                    {
                        Controls.Add(ContentArea);
                        // Index 0 puts content at the front of the z-order, so as the Fill-docked
                        // control it is laid out after the left-docked header and takes only the
                        // remaining space.
                        Controls.SetChildIndex(content, 0);
                        Width = _originalWidth;
                    }
                }

                // Runs even when the value is unchanged, keeping the arrow in step with the state:
                // right arrow while collapsed, left while expanded.
                icon.Image = _collapsed ? Resources.arrows_right : Resources.arrows_left;
            }
        }

        public override Size MinimumSize
        {
            // Keeps the control tall enough for the header plus top and bottom padding; with a
            // 144-pixel header and padding 2, the minimum height is 148.
            get { return new Size(base.MinimumSize.Width, Math.Max(base.MinimumSize.Height, header.Height + Padding.Vertical)); }
            set { base.MinimumSize = value; }
        }

        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set
            {
                // The content panel follows the same AutoSize setting as the control itself.
                base.AutoSize = value;
                content.AutoSize = value;
            }
        }

        [Category("Layout")]
        [Browsable(true)]
        public AutoSizeMode AutoSizeModeContentPanel
        {
            get { return content.AutoSizeMode; }
            set { content.AutoSizeMode = value; }
        }

        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel ContentArea
        {
            get { return content; }
        }

        [Category("Appearance"), Browsable(true)]
        public Color HeaderBackColor
        {
            get { return header.BackColor; }
            set { header.BackColor = value; }
        }

        [Category("Appearance"), Browsable(true)]
        [DefaultValue(TableLayoutPanelCellBorderStyle.None)]
        public TableLayoutPanelCellBorderStyle HeaderCellBorderStyle
        {
            get { return header.CellBorderStyle; }
            set { header.CellBorderStyle = value; }
        }

        public CollapsiblePanelHorizontal()
        {
            InitializeComponent();
        }

        private void header_Click(object sender, EventArgs e)
        {
            // Wired to both the header and the icon, so a click on either toggles the state.
            Collapsed = !Collapsed;
        }

        private void header_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.InterpolationMode = InterpolationMode.Bicubic;

            // After a 90-degree rotation a drawing point (x, y) lands at device (-y, x), so X runs
            // down the strip and Y must be negative to fall inside it.
            e.Graphics.RotateTransform(90);
            var measure = e.Graphics.MeasureString(Title, Font);
            // X starts the text below the icon. Y centres it across the strip: with a 22-pixel
            // header and 14-pixel text height, Y is -(22-14)/2-14 = -18, so the text covers device
            // x from 4 to 18.
            var pnt = new PointF((icon.Height + icon.Margin.Vertical), -(header.Width - measure.Height) / 2 - measure.Height);
            using (var brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Title, Font, brush, pnt);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // While collapsed, content is not in Controls, so base disposal would not reach
                // it; it is disposed here in that case only.
                if (content != null && !Controls.Contains(content))
                    content.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.content = new System.Windows.Forms.Panel();
            this.header = new System.Windows.Forms.TableLayoutPanel();
            this.icon = new System.Windows.Forms.PictureBox();
            this.header.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).BeginInit();
            this.SuspendLayout();
            // 
            // content
            // 
            this.content.Dock = DockStyle.Fill;
            this.content.Location = new System.Drawing.Point(24, 2);
            this.content.Name = "content";
            this.content.Padding = new System.Windows.Forms.Padding(2);
            this.content.Size = new System.Drawing.Size(122, 144);
            this.content.TabIndex = 1;
            // 
            // header
            // 
            this.header.AutoSize = true;
            this.header.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            header.BackColor = SystemColors.ControlLight;
            this.header.ColumnCount = 2;
            this.header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.header.Controls.Add(this.icon, 0, 0);
            this.header.Dock = DockStyle.Left;
            this.header.Location = new System.Drawing.Point(2, 2);
            this.header.Name = "header";
            this.header.RowCount = 1;
            this.header.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.header.Size = new System.Drawing.Size(22, 144);
            this.header.TabIndex = 0;
            this.header.Click += new System.EventHandler(this.header_Click);
            this.header.Paint += new System.Windows.Forms.PaintEventHandler(this.header_Paint);
            // 
            // icon
            // 
            this.icon.Image = Resources.arrows_left;
            this.icon.Location = new System.Drawing.Point(3, 3);
            this.icon.MinimumSize = new Size(16, 16);
            this.icon.Name = "icon";
            this.icon.Size = new System.Drawing.Size(16, 16);
            this.icon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.icon.TabIndex = 2;
            this.icon.TabStop = false;
            this.icon.Click += header_Click;
            // 
            // CollapsiblePanelHorizontal
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.content);
            this.Controls.Add(this.header);
            this.Name = "CollapsiblePanelHorizontal";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(148, 148);
            this.header.ResumeLayout(false);
            this.header.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private Panel content;
        private TableLayoutPanel header;
        private PictureBox icon;
    }
}
