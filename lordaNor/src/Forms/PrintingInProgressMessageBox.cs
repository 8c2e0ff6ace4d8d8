using System.Windows.Forms;

namespace lordaNor.Forms
{
    /// <summary>
    /// small window without buttons, shown while a report is prepared and printed; the caller
    /// closes it when printing is done
    /// </summary>
    internal class PrintingInProgressMessageBox : Form
    {
        private Label lblMessage;

        public PrintingInProgressMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the window and paints it at once, because the caller keeps the UI thread busy
        /// while it prints.
        /// </summary>
        public new void Show()
        {
            base.Show();
            Refresh();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Text = "Printing in progress, please wait...";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PrintingInProgressMessageBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PrintingInProgressMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Printing";
            this.ResumeLayout(false);
        }
    }
}
