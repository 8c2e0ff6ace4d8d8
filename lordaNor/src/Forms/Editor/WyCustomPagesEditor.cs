/*
 * Lets the user reorder, add, remove and edit the pages of a custom report, changing its
 * CustomPages linked list in place. After every structural change or grid edit, the list box is
 * rebuilt from that list and keeps its previous selection. Selecting a row shows that page in the
 * property grid, limited to properties marked WyEditableAttribute.Yes. Double-clicking a row opens
 * a separate page editor dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.Printing;

namespace lordaNor.Forms.Editor
{
	internal class WyCustomPagesEditor : WyFormBase
	{
		private readonly WyCustomReport _customReport;
		private Button moveUp;
		private Button add;
		private Button remove;
		private Button moveDown;
		private ListBox customPagesListBox;
		private Controls.WyPropertyGrid propertyGrid;
		private System.ComponentModel.IContainer components = null;

		public WyCustomPagesEditor(WyCustomReport customReport)
		{
			_customReport = customReport;
			InitializeComponent();
			propertyGrid.BrowsableAttributes = new System.ComponentModel.AttributeCollection(Attributes.WyEditableAttribute.Yes);
			ReloadListBoxItems();
		}

		private void ReloadListBoxItems()
		{
			// The selection is restored by reference after the rebuild, so a moved page stays
			// selected at its new position.
			object selectedItem = customPagesListBox.SelectedItem;
			customPagesListBox.Items.Clear();
			foreach (WyCustomPage page in _customReport.CustomPages)
			{
				customPagesListBox.Items.Add(page);
			}
			customPagesListBox.SelectedItem = selectedItem;
		}

		private void moveUp_Click(object sender, EventArgs e)
		{
			var item = customPagesListBox.SelectedItem as WyCustomPage;
			// Find returns the first node that holds this page. A null selection or an unknown
			// page gives null, and nothing moves.
			var node = _customReport.CustomPages.Find(item);
			if (node != null && node.Previous != null)
			{
				// The same page is inserted again before its predecessor and its old node is
				// dropped. For example, A, B, C with C selected becomes A, C, B.
				_customReport.CustomPages.AddBefore(node.Previous, item);
				_customReport.CustomPages.Remove(node);
				ReloadListBoxItems();
			}
		}

		private void moveDown_Click(object sender, EventArgs e)
		{
			var item = customPagesListBox.SelectedItem as WyCustomPage;
			var node = _customReport.CustomPages.Find(item);
			if (node != null && node.Next != null)
			{
				// Mirror of moving up: inserting after the successor and then removing the old
				// node turns A, B, C with A selected into B, A, C.
				_customReport.CustomPages.AddAfter(node.Next, item);
				_customReport.CustomPages.Remove(node);
				ReloadListBoxItems();
			}
		}

		private void add_Click(object sender, EventArgs e)
		{
			// Count is read before the page is added, so with two pages the new one is titled Page
			// #3.
			_customReport.CustomPages.AddLast(new WyCustomPage(_customReport.Program)
			{
				Title = "Page #" + (_customReport.CustomPages.Count + 1)
			});
			ReloadListBoxItems();
		}

		private void remove_Click(object sender, EventArgs e)
		{
			var item = customPagesListBox.SelectedItem as WyCustomPage;
			if (item != null)
			{
				_customReport.CustomPages.Remove(item);
				ReloadListBoxItems();
			}
		}

		private void customPagesListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			propertyGrid.SelectedObject = customPagesListBox.SelectedItem;
		}

		private void customPagesListBox_DoubleClick(object sender, EventArgs e)
		{
			using (var dialog = new WyCustomPageEditorDialog(customPagesListBox.SelectedItem as WyCustomPage))
			{
				dialog.ShowDialog();
			}
		}

		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			ReloadListBoxItems();
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyCustomPagesEditor));
			moveUp = new Button();
			add = new Button();
			remove = new Button();
			moveDown = new Button();
			customPagesListBox = new ListBox();
			propertyGrid = new Controls.WyPropertyGrid();
			SuspendLayout();
			// 
			// moveUp
			// 
			moveUp.Image = Properties.Resources.buttonUp;
			resources.ApplyResources(moveUp, "moveUp");
			moveUp.Name = "moveUp";
			moveUp.UseVisualStyleBackColor = true;
			moveUp.Click += moveUp_Click;
			// 
			// add
			// 
			resources.ApplyResources(add, "add");
			add.Image = Properties.Resources.buttonAdd;
			add.Name = "add";
			add.UseVisualStyleBackColor = true;
			add.Click += add_Click;
			// 
			// remove
			// 
			remove.Image = Properties.Resources.buttonSubtract;
			resources.ApplyResources(remove, "remove");
			remove.Name = "remove";
			remove.UseVisualStyleBackColor = true;
			remove.Click += remove_Click;
			// 
			// moveDown
			// 
			resources.ApplyResources(moveDown, "moveDown");
			moveDown.Image = Properties.Resources.buttonDown;
			moveDown.Name = "moveDown";
			moveDown.UseVisualStyleBackColor = true;
			moveDown.Click += moveDown_Click;
			// 
			// customPagesListBox
			// 
			resources.ApplyResources(customPagesListBox, "customPagesListBox");
			customPagesListBox.FormattingEnabled = true;
			customPagesListBox.Name = "customPagesListBox";
			customPagesListBox.SelectedIndexChanged += customPagesListBox_SelectedIndexChanged;
			customPagesListBox.DoubleClick += customPagesListBox_DoubleClick;
			// 
			// propertyGrid
			// 
			resources.ApplyResources(propertyGrid, "propertyGrid");
			propertyGrid.Name = "propertyGrid";
			propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;
			// 
			// WyCustomPagesEditor
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			Controls.Add(propertyGrid);
			Controls.Add(customPagesListBox);
			Controls.Add(moveUp);
			Controls.Add(add);
			Controls.Add(remove);
			Controls.Add(moveDown);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "WyCustomPagesEditor";
			ResumeLayout(false);
			PerformLayout();

		}


		#endregion
	}
}
