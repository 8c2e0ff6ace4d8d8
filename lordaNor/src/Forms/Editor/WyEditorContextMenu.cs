/*
 * Builds one reusable context menu whose items depend on what was right-clicked, and turns each
 * item's click into changes to the program and the editor window. Each Show overload stores the
 * tree node, selected element and type in fields, clears the strip and adds only the fitting
 * items. The shared click handler then reads those fields, so it acts on whatever the last Show
 * call stored. With a tree node, add and clone go through a drag-drop container built from that
 * node; otherwise add creates an instance of the stored type and clone copies the selected
 * element.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Resources;
using Strings = lordaNor.Resources.Strings;

namespace lordaNor.Forms.Editor
{
    internal class WyEditorContextMenu
    {
        /// <summary>
        /// One strip serves every Show call; its items are cleared and refilled each time, so the
        /// same button instances move in and out of it.
        /// </summary>
        private readonly ContextMenuStrip _contextMenuStrip;
        /// <summary>
        /// Menu items are created once; the constructor then replaces their text with localized
        /// strings and wires all of them to one click handler.
        /// </summary>
        private readonly ToolStripMenuItem _btnDelete = new ToolStripMenuItem(ResourcesHelper.GetActionDelete());
        private readonly ToolStripMenuItem _btnAdd = new ToolStripMenuItem(ResourcesHelper.GetActionAdd());
        private readonly ToolStripMenuItem _btnClone = new ToolStripMenuItem(ResourcesHelper.GetActionClone());
        private readonly ToolStripMenuItem _btnShowPreview = new ToolStripMenuItem(Properties.Resources.actionPreview);
        private readonly ToolStripMenuItem _btnAddLabel = new ToolStripMenuItem(Properties.Resources.actionAddValueLabel);
        private readonly ToolStripMenuItem _btnAddTextLabel = new ToolStripMenuItem(Properties.Resources.actionAddTextLabel);
        private readonly ToolStripMenuItem _btnAddBar = new ToolStripMenuItem(Properties.Resources.actionAddBar);

        private readonly WyProgram _program;
        private readonly EditorWindow _editorWindow;
        /// <summary>
        /// Set by each Show call and read later by ToolStripButtonClick, so a click always works on
        /// the values from the most recent Show.
        /// </summary>
        private TreeNode _treeNode;
        private IWyDynamElement _selectedElement;
        /// <summary>
        /// Used by Add when no tree node is stored; the element is created for the program, as
        /// every element's constructor takes it.
        /// </summary>
        private Type _type;

        public WyEditorContextMenu(WyProgram program, EditorWindow editorWindow)
        {
            _contextMenuStrip = new ContextMenuStrip();

            _program = program;
            _editorWindow = editorWindow;

            this._btnDelete.Text = Strings.Editor_Context_Delete;
            this._btnDelete.Click += ToolStripButtonClick;

            this._btnAdd.Text = Strings.Editor_Context_Add;
            this._btnAdd.Click += ToolStripButtonClick;

            this._btnClone.Text = Strings.Editor_Context_Clone;
            this._btnClone.Click += ToolStripButtonClick;

            this._btnShowPreview.Text = Strings.Editor_Context_ShowPreview;
            this._btnShowPreview.Click += ToolStripButtonClick;

            this._btnAddLabel.Text = Strings.Editor_Context_AddLabel;
            this._btnAddLabel.Click += ToolStripButtonClick;

            this._btnAddTextLabel.Text = Strings.Editor_Context_AddTextLabel;
            this._btnAddTextLabel.Click += ToolStripButtonClick;

            this._btnAddBar.Text = Strings.Editor_Context_AddBar;
            this._btnAddBar.Click += ToolStripButtonClick;
        }

        /// <summary>
        /// A null element shows nothing and keeps the earlier state. Clone and Delete are added
        /// first, then Preview for a custom window or display element, and the three add-display
        /// items only for a custom window. Example: a custom window gives Clone, Delete, separator,
        /// Preview, separator, Add label, Add text label, Add bar.
        /// </summary>
        public void Show(TreeNode treeNode, IWyDynamElement selectedElement, Point screenLocation)
        {
            if (selectedElement == null) return;
            _treeNode = treeNode;
            _selectedElement = selectedElement;
            _type = selectedElement.GetType();

            // Clearing first stops items from an earlier Show from piling up; separators are
            // created anew each time because no field keeps them.
            _contextMenuStrip.Items.Clear();

            if (selectedElement != null)
            {
                this._contextMenuStrip.Items.Add(this._btnClone);
                this._contextMenuStrip.Items.Add(this._btnDelete);
            }

            if (selectedElement is WyCustomWindow || selectedElement is IWyDisplayElement)
            {
                this._contextMenuStrip.Items.Add(new ToolStripSeparator());
                this._contextMenuStrip.Items.Add(this._btnShowPreview);
            }

            if (selectedElement is WyCustomWindow)
            {
                this._contextMenuStrip.Items.Add(new ToolStripSeparator());
                this._contextMenuStrip.Items.Add(this._btnAddLabel);
                this._contextMenuStrip.Items.Add(this._btnAddTextLabel);
                this._contextMenuStrip.Items.Add(this._btnAddBar);
            }

            if (selectedElement is Type)
            {
                this._contextMenuStrip.Items.Add(this._btnAdd);
            }

            this._contextMenuStrip.Show(screenLocation);
        }

        /// <summary>
        /// Shows only Add for a type entry; the selected element is cleared so the click handler
        /// works only from the node or the type.
        /// </summary>
        public void Show(TreeNode treeNode, Type type, Point screenLocation)
        {
            _treeNode = treeNode;
            _selectedElement = null;
            _type = type;

            _contextMenuStrip.Items.Clear();
            this._contextMenuStrip.Items.Add(this._btnAdd);

            this._contextMenuStrip.Show(screenLocation);
        }

        /// <summary>
        /// Passes no tree node, so Add and Clone take the non-tree path in the click handler.
        /// </summary>
        public void Show(IWyDynamElement selectedElement, Point screenLocation)
        {
            Show(null, selectedElement, screenLocation);
        }

        /// <summary>
        /// One handler serves all items and tells them apart by comparing sender with the stored
        /// button instances, so each branch runs only for its own item.
        /// </summary>
        private void ToolStripButtonClick(object sender, EventArgs e)
        {
            // With a tree node, Add and Clone both hand the editor window a container built from
            // that node instead of using the type or cloning.
            if (_treeNode != null)
            {
                if (sender == this._btnAdd || sender == this._btnClone)
                {
                    DragDropContainer container = DragDropContainer.FromTreeNode(_treeNode);
                    _editorWindow.AddElement(container);
                }
            }
            else
            {
                if (sender == this._btnAdd)
                {
                    _editorWindow.AddElement((IWyDynamElement)Activator.CreateInstance(_type, _program));
                }

                if (sender == this._btnClone)
                {
                    _editorWindow.AddElement((IWyDynamElement)_selectedElement.Clone());
                }
            }

            if (sender == this._btnDelete)
            {
                _program.RemoveElement(_selectedElement);
                _editorWindow.NotifyProgramChanged(_selectedElement);
            }

            if (sender == this._btnShowPreview)
            {
                // A custom window previews itself; a display element previews the custom window
                // found through its DisplayElementParent.
                var windowOption = _selectedElement as WyCustomWindow ?? (_selectedElement as IWyDisplayElement).DisplayElementParent as WyCustomWindow;
                _editorWindow.OpenCustomWindowDock(windowOption);
            }

            // Null unless the selected element is a custom window, which is the only case where
            // the add-display items are offered, so each new display gets that window as its
            // parent.
            var customWindow = _selectedElement as WyCustomWindow;

            if (sender == this._btnAddLabel)
            {
                // Each new display is added to the program, the editor is notified, and the
                // display is then selected so the editor shows it at once.
                var display = new WyNumericDisplay(customWindow);
                _program.AddElement(display);
                _editorWindow.NotifyProgramChanged(display);
                _editorWindow.SelectedElement = display;
            }

            if (sender == this._btnAddTextLabel)
            {
                var display = new WyTextLabel(customWindow);
                _program.AddElement(display);
                _editorWindow.NotifyProgramChanged(display);
                _editorWindow.SelectedElement = display;
            }


            if (sender == this._btnAddBar)
            {
                var display = new WyBarGraphDisplay(customWindow);
                _program.AddElement(display);
                _editorWindow.NotifyProgramChanged(display);
                _editorWindow.SelectedElement = display;
            }
        }
    }
}
