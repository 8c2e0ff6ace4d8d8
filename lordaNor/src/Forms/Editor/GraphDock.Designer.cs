using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Editor
{
	partial class GraphDock
	{
		///
		/// Required designer variable.
		///
		private System.ComponentModel.IContainer components = null;
		private WyGraphControl graphControl;

		///
		/// Clean up any resources being used.
		///
		///true if managed resources should be disposed; otherwise, false.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		///
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		///

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphDock));
			graphControl = new WyGraphControl();
			SuspendLayout();
			// 
			// graphControl
			// 
			graphControl.AllowDrop = true;
			graphControl.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(graphControl, "graphControl");
			graphControl.ForeColor = System.Drawing.Color.Gainsboro;
			graphControl.Name = "graphControl";
			graphControl.Program = null;
			graphControl.ZoomFactor = 1D;
			graphControl.DragDrop += graphControl_DragDrop;
			graphControl.DragEnter += graphControl_DragEnter;
			graphControl.DragOver += graphControl_DragOver;
			graphControl.DragLeave += graphControl_DragLeave;
			graphControl.GiveFeedback += graphControl_GiveFeedback;
			graphControl.QueryContinueDrag += graphControl_QueryContinueDrag;
			graphControl.MouseDown += graphControl_MouseDown;
			graphControl.MouseUp += graphControl_MouseUp;
			// 
			// GraphDock
			// 
			BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this, "$this");
			CloseButton = false;
			CloseButtonVisible = false;
			Controls.Add(graphControl);
			DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			Name = "GraphDock";
			ResumeLayout(false);
		}


		#endregion
	}
}
