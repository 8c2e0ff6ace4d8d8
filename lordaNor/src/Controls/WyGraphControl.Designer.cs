namespace lordaNor.Controls
{
	partial class WyGraphControl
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
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.gViewer = new Microsoft.Msagl.GraphViewerGdi.GViewer();
            this.SuspendLayout();
            // 
            // gViewer
            // 
            this.gViewer.AllowDrop = true;
            this.gViewer.AsyncLayout = false;
            this.gViewer.AutoScroll = true;
            this.gViewer.BackColor = System.Drawing.Color.White;
            this.gViewer.BackwardEnabled = false;
            this.gViewer.BuildHitTree = true;
            this.gViewer.CurrentLayoutMethod = Microsoft.Msagl.GraphViewerGdi.LayoutMethod.MDS;
            this.gViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gViewer.ForeColor = System.Drawing.Color.White;
            this.gViewer.ForwardEnabled = false;
            this.gViewer.Graph = null;
            this.gViewer.LayoutAlgorithmSettingsButtonVisible = false;
            this.gViewer.LayoutEditingEnabled = false;
            this.gViewer.Location = new System.Drawing.Point(0, 0);
            this.gViewer.MouseHitDistance = 0.05D;
            this.gViewer.Name = "gViewer";
            this.gViewer.NavigationVisible = false;
            this.gViewer.NeedToCalculateLayout = true;
            this.gViewer.PanButtonPressed = false;
            this.gViewer.SaveAsImageEnabled = true;
            this.gViewer.SaveAsMsaglEnabled = false;
            this.gViewer.SaveButtonVisible = true;
            this.gViewer.SaveGraphButtonVisible = true;
            this.gViewer.SaveInVectorFormatEnabled = true;
            this.gViewer.Size = new System.Drawing.Size(150, 150);
            this.gViewer.TabIndex = 0;
            this.gViewer.ToolBarIsVisible = false;
            this.gViewer.ZoomF = 1D;
            this.gViewer.ZoomFraction = 0.125D;
            this.gViewer.ZoomWindowThreshold = 1D;
            this.gViewer.DragDrop += new System.Windows.Forms.DragEventHandler(this.gViewer_DragDrop);
            this.gViewer.DragEnter += new System.Windows.Forms.DragEventHandler(this.gViewer_DragEnter);
            this.gViewer.DragOver += new System.Windows.Forms.DragEventHandler(this.gViewer_DragOver);
            this.gViewer.DragLeave += new System.EventHandler(this.gViewer_DragLeave);
            this.gViewer.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.gViewer_GiveFeedback);
            this.gViewer.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.gViewer_QueryContinueDrag);
            // 
            // WyGraphControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.gViewer);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "WyGraphControl";
            this.ResumeLayout(false);

		}

		#endregion

        private Microsoft.Msagl.GraphViewerGdi.GViewer gViewer;
    }
}
