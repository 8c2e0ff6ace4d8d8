/*
 * Edits the display items of one custom report page: the items are previewed on the page area,
 * where they can be selected, moved and scaled as in a custom window's preview, and the selected
 * item's properties are shown in the grid. Items are added to the page or removed from it, and the
 * page's print preview is shown.
 */
using System;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Resources;

namespace lordaNor.Forms.Editor
{
    internal class WyCustomPageEditorDialog : WyFormBase
    {
        /// <summary>
        /// The page whose DisplayElements list the preview shows and which the toolbar buttons add
        /// to and remove from.
        /// </summary>
        private readonly WyCustomPage _page;
        private readonly WyCustomWindowItemControl _itemControl;

        private ToolStrip toolStrip;
        private ToolStripButton btnAddLabel;
        private ToolStripButton btnAddTextLabel;
        private ToolStripButton btnAddBar;
        private ToolStripButton btnRemove;
        private ToolStripButton btnPreview;
        private SplitContainer splitContainer;
        private WyPropertyGrid propertyGrid;

        public WyCustomPageEditorDialog(WyCustomPage page)
        {
            _page = page;
            InitializeComponent();

            // Created after InitializeComponent because it is hosted in splitContainer's left
            // panel, which must already exist.
            _itemControl = new WyCustomWindowItemControl(page.DisplayElements, null)
            {
                Dock = DockStyle.Fill,
                BackColor = System.Drawing.Color.White
            };
            _itemControl.SelectedItemChanged += ItemControl_SelectedItemChanged;
            // Moves and scales only refresh the grid, so the position and size values it shows
            // follow the mouse edits on the page area.
            _itemControl.SelectedItemMoved += ItemControl_SelectedItemModified;
            _itemControl.SelectedItemScaled += ItemControl_SelectedItemModified;
            splitContainer.Panel1.Controls.Add(_itemControl);

            // Limits the grid to properties whose WyEditable attribute matches Normal visibility.
            propertyGrid.BrowsableAttributes = new System.ComponentModel.AttributeCollection(Attributes.WyEditableAttribute.Yes);
            // Sets the Remove button from the selection before the dialog is shown.
            UpdateButtons();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = _page.Title;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Tells the item control its host is closing before the base Closed handlers run.
            _itemControl.ParentCloses();
            base.OnClosed(e);
        }

        private void ItemControl_SelectedItemChanged(WyCustomWindowItemControl control, IWyDisplayElement item)
        {
            // A null item empties the grid, and the Remove button follows the new selection.
            propertyGrid.SelectedObject = item;
            UpdateButtons();
        }

        private void ItemControl_SelectedItemModified(WyCustomWindowItemControl control, IWyDisplayElement item)
        {
            propertyGrid.Refresh();
        }

        /// <summary>
        /// Grid edits can change how an item looks, so the page area is repainted after each one.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _itemControl.Refresh();
        }

        private void AddItem(IWyDisplayElement item)
        {
            // a new item places itself on the page it is created for
            _itemControl.ReloadCustomItems();
            // Reloading first lets the control know the new item before it is raised as selected.
            _itemControl.RaiseElementSelectedEvent(item);
        }

        private void btnAddLabel_Click(object sender, EventArgs e)
        {
            AddItem(new WyNumericDisplay(_page));
        }

        private void btnAddTextLabel_Click(object sender, EventArgs e)
        {
            AddItem(new WyTextLabel(_page));
        }

        private void btnAddBar_Click(object sender, EventArgs e)
        {
            AddItem(new WyBarGraphDisplay(_page));
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            IWyDisplayElement item = _itemControl.SelectedItem;
            // With nothing selected there is nothing to remove.
            if (item == null) return;

            // The item's preview is closed before the item leaves the page's list; clearing the
            // selection empties the grid, and the reload drops the item from the page area.
            item.ClosePreview();
            _page.DisplayElements.Remove(item);
            _itemControl.RaiseElementSelectedEvent(null);
            _itemControl.ReloadCustomItems();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // The print preview shows the page with its items as they stand after the edits made
            // here.
            _page.PrintPreview();
        }

        private void UpdateButtons()
        {
            // Remove is enabled only while an item is selected; the null check also covers a call
            // made before the item control exists.
            btnRemove.Enabled = _itemControl != null && _itemControl.SelectedItem != null;
        }

        /// <summary>
        /// Builds a toolbar of five resource-labelled buttons above a split view; the property grid
        /// fills the right panel and the constructor fills the left one with the page area.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnAddLabel = new System.Windows.Forms.ToolStripButton();
            this.btnAddTextLabel = new System.Windows.Forms.ToolStripButton();
            this.btnAddBar = new System.Windows.Forms.ToolStripButton();
            this.btnRemove = new System.Windows.Forms.ToolStripButton();
            this.btnPreview = new System.Windows.Forms.ToolStripButton();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.propertyGrid = new lordaNor.Controls.WyPropertyGrid();
            this.toolStrip.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddLabel,
            this.btnAddTextLabel,
            this.btnAddBar,
            this.btnRemove,
            this.btnPreview});
            this.toolStrip.Name = "toolStrip";
            // 
            // btnAddLabel
            // 
            this.btnAddLabel.Image = global::lordaNor.Properties.Resources.actionAddValueLabel;
            this.btnAddLabel.Name = "btnAddLabel";
            this.btnAddLabel.Text = Strings.Editor_Context_AddLabel;
            this.btnAddLabel.Click += new System.EventHandler(this.btnAddLabel_Click);
            // 
            // btnAddTextLabel
            // 
            this.btnAddTextLabel.Image = global::lordaNor.Properties.Resources.actionAddTextLabel;
            this.btnAddTextLabel.Name = "btnAddTextLabel";
            this.btnAddTextLabel.Text = Strings.Editor_Context_AddTextLabel;
            this.btnAddTextLabel.Click += new System.EventHandler(this.btnAddTextLabel_Click);
            // 
            // btnAddBar
            // 
            this.btnAddBar.Image = global::lordaNor.Properties.Resources.actionAddBar;
            this.btnAddBar.Name = "btnAddBar";
            this.btnAddBar.Text = Strings.Editor_Context_AddBar;
            this.btnAddBar.Click += new System.EventHandler(this.btnAddBar_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Image = global::lordaNor.Properties.Resources.buttonSubtract;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Text = Strings.Editor_Context_Delete;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Image = global::lordaNor.Properties.Resources.PrintPreviewHS;
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Text = Strings.Editor_Context_ShowPreview;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer.SplitterDistance = 520;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // WyCustomPageEditorDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(800, 560);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.MinimizeBox = false;
            this.Name = "WyCustomPageEditorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
