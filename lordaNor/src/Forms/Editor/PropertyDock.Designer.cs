using System;
using System.ComponentModel;
using System.Windows.Forms;
using lordaNor.Controls;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Editor
{
	partial class PropertyDock
	{
		public object SelectedElement
		{
			get { return propertyGrid.SelectedObject; }
			set
			{
				propertyGrid.SelectedObject = value;
				UpdateButtonVisibility();
			}
		}

		public event EventHandler ElementChanged = delegate { };

		///
		/// Required designer variable.
		///

		private IContainer components = null;
		private Button buttonDelete;
		private Button buttonClone;
		private FlowLayoutPanel flowLayoutPanel1;
		private WyPropertyGrid propertyGrid;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyDock));
			buttonDelete = new Button();
			buttonClone = new Button();
			flowLayoutPanel1 = new FlowLayoutPanel();
			propertyGrid = new WyPropertyGrid();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// buttonDelete
			// 
			resources.ApplyResources(buttonDelete, "buttonDelete");
			buttonDelete.Image = Properties.Resources.buttonSubtract;
			buttonDelete.Name = "buttonDelete";
			buttonDelete.UseVisualStyleBackColor = true;
			buttonDelete.Click += buttonDelete_Click;
			// 
			// buttonClone
			// 
			resources.ApplyResources(buttonClone, "buttonClone");
			buttonClone.Image = Properties.Resources.actionClone;
			buttonClone.Name = "buttonClone";
			buttonClone.UseVisualStyleBackColor = true;
			buttonClone.Click += buttonClone_Click;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
			flowLayoutPanel1.Controls.Add(buttonClone);
			flowLayoutPanel1.Controls.Add(buttonDelete);
			resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// propertyGrid
			// 
			propertyGrid.CommandsVisibleIfAvailable = true;
			resources.ApplyResources(propertyGrid, "propertyGrid");
			propertyGrid.Name = "propertyGrid";
			propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			// 
			// PropertyDock
			// 
			resources.ApplyResources(this, "$this");
			CloseButton = false;
			CloseButtonVisible = false;
			Controls.Add(propertyGrid);
			Controls.Add(flowLayoutPanel1);
			DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight;
			Name = "PropertyDock";
			ShowIcon = false;
			ShowInTaskbar = false;
			flowLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
