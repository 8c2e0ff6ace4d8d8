namespace lordaNor.Forms.Chart
{
    partial class WyEditLineConfigurationContextMenuStrip
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ToolStripMenuItem selectColour;
        private System.Windows.Forms.ToolStripMenuItem selectSymbol;
        private System.Windows.Forms.ToolStripMenuItem selectLineStyle;
        private System.Windows.Forms.ToolStripMenuItem selectLineWidth;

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
            this.selectColour = new System.Windows.Forms.ToolStripMenuItem();
            this.selectSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.selectLineStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.selectLineWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // selectColour
            // 
            this.selectColour.Name = "selectColour";
            this.selectColour.Size = new System.Drawing.Size(131, 22);
            this.selectColour.Text = "Colour";
            // 
            // selectSymbol
            // 
            this.selectSymbol.Name = "selectSymbol";
            this.selectSymbol.Size = new System.Drawing.Size(131, 22);
            this.selectSymbol.Text = "Symbol";
            // 
            // selectLineStyle
            // 
            this.selectLineStyle.Name = "selectLineStyle";
            this.selectLineStyle.Size = new System.Drawing.Size(131, 22);
            this.selectLineStyle.Text = "Line Style";
            // 
            // selectLineWidth
            // 
            this.selectLineWidth.Name = "selectLineWidth";
            this.selectLineWidth.Size = new System.Drawing.Size(131, 22);
            this.selectLineWidth.Text = "Line Width";
            // 
            // WyEditLineConfigurationContextMenuStrip
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.selectColour,
                this.selectSymbol,
                this.selectLineStyle,
                this.selectLineWidth});
            this.Size = new System.Drawing.Size(132, 92);
            this.ResumeLayout(false);
        }
    }
}
