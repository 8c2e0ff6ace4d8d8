/*
 * Hosts a docked editor for one program's elements: a graph view, a property panel and a tree of
 * element categories, with the layout restored from an XML file. Selection goes round a loop that
 * stops on its own: clicking a tree node raises ElementSelectionChanged, the editor's
 * SelectedElement setter raises SelectedElementChanged, and the tree then reselects the matching
 * node, which changes nothing more. Edits go through NotifyProgramChanged, which marks the project
 * changed, refreshes the graph and tree and updates the toolbar. The static CurrentEditorWindow is
 * set in OnLoad and cleared in OnClosed, so code that only has an element can still reach the open
 * editor. Double-clicking or dragging a tree node turns it into a new element through
 * DragDropContainer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Calsaria.Support;
using WeifenLuo.WinFormsUI.Docking;
using System.ComponentModel;

using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Controls;
using lordaNor.Resources;
using lordaNor.WyBus;
using Calsaria.Support.Units;

namespace lordaNor.Forms.Editor
{
	#region EditorWindow
	class EditorWindow : WyFormBase
	{
		public delegate void SelectedElementChangedEventHandler(IWyDynamElement selectedElement);

		/// <summary>
		/// Set in OnLoad and cleared in OnClosed; while it is null, the static
		/// NotifiyProgramChanged falls back to marking WyProject.ActiveProject as changed.
		/// </summary>
		public static EditorWindow CurrentEditorWindow { get; private set; }

		private readonly WyProgram _program;
		private readonly PropertyDock _propertyDock;
		private readonly ElementsDock _elementsDock;
		private readonly GraphDock _graphDock;
		/// <summary>
		/// Written on every closing, read in the constructor, and deleted by ResetWindowPositions,
		/// which makes the next editor use the default layout.
		/// </summary>
		private static readonly string _DockStateFileName = WyConst.DynamLocalApplicationDataFolder + "\\EditorDockState.xml";
		private IWyDynamElement _selectedElement = null;

		private DockPanel dockPanel;
		private ToolStrip toolStrip1;
		private ToolStripButton buttonRemoveElement;
		private ToolStripButton buttonSave;
		private ToolStripButton buttonHelp;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton btnMoveElementUp;
		private ToolStripButton btnMoveElementDown;
		private ToolStripButton menuDevices;

		public DockPanel DockPanel { get { return dockPanel; } }
		public WyProgram Program { get { return _program; } }
		public PropertyDock PropertyDock { get { return _propertyDock; } }
		public IWyDynamElement SelectedElement
		{
			get { return _selectedElement; }
			set
			{
				// The event and the button update run only when the reference actually changes;
				// this is what ends the selection loop when the tree reselects a node and raises
				// its selection event again with the same element.
				if (_selectedElement != value)
				{
					_selectedElement = value;
					FireSelectedElementChangedEvent();
					UpdateButtons();
				}
			}
		}

		/// <summary>
		/// Starts with an empty handler, so raising it needs no subscriber.
		/// </summary>
		public event SelectedElementChangedEventHandler SelectedElementChanged = delegate { };

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The docks take this window and read Program from it, so _program must be set before they
		/// are built.
		/// </summary>
		public EditorWindow(WyProgram program, Form parentForm)
		{
			this._program = program;

			InitializeComponent();
			dockPanel.Theme = new WyDockPanelTheme();

			_graphDock = new GraphDock(this);
			_propertyDock = new PropertyDock(this);
			_elementsDock = new ElementsDock(this);

			// Stays true unless a saved layout exists and gives a known state to all three docks,
			// so a missing file, a partial layout or an exception all lead to the default layout.
			bool first_run = true;
			try {

				if (File.Exists(_DockStateFileName))
				{
					// GetContentFromString maps each saved content string back to one of the three
					// dock instances made just above.
					DockPanel.LoadFromXml(_DockStateFileName, new DeserializeDockContent(GetContentFromString));

					if (_propertyDock.DockState != DockState.Unknown
						&& _elementsDock.DockState != DockState.Unknown
						&& _graphDock.DockState != DockState.Unknown)
						first_run = false;
				}

			} catch (Exception ex) {
				// The error is logged and not rethrown; first_run keeps its value, so the default
				// layout is still applied.
				WyDal.LogError("EditorWindow", ex.ToString());
			} // try_catch

			// Initial Layout
			if (first_run)
			{
				// Default layout: graph as the document, properties on the right, element tree on
				// the left.
				_graphDock.Show(dockPanel, DockState.Document);
				_propertyDock.Show(dockPanel, DockState.DockRight);
				_elementsDock.Show(dockPanel, DockState.DockLeft);
			}

			_propertyDock.ElementChanged += HandleElementPropertyChangedEvent;
			_graphDock.ElementDoubleClicked += HandleGraphElementDoubleClickedEvent;
			// Enable Drag and Drop
			_graphDock.DragDrop += new DragEventHandler(GraphDock_DragDropEvent);
			_graphDock.DragOver += new DragEventHandler(GraphDock_DragOverEvent);
			_elementsDock.ElementSelectionChanged += HandleTreeviewElementSelectedEvent;

			SetupPersistWindowState("EditorWindow", false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Mono switches off every form whose window exists when a modal loop starts, the docks
			// shown in the constructor too: switch them on again.
			if (Type.GetType("Mono.Runtime") != null)
			{
				foreach (IDockContent content in dockPanel.Contents)
				{
					content.DockHandler.Form.Enabled = false;
					content.DockHandler.Form.Enabled = true;
				}
			}
			// The title shows the project and program names; HandleElementPropertyChangedEvent
			// rebuilds it after each property edit.
			Text = string.Format(Strings.Editor_Title, _program.Project.Name, _program.ProgramName);
			UpdateButtons();
			UpdateElements();
			// Raised once on load so that subscribers such as the tree match the starting
			// selection; with none, the tree selects the program node.
			FireSelectedElementChangedEvent();
			CurrentEditorWindow = this;
			// Puts the program's angle format into the shared converter preset;
			// FireSelectedElementChangedEvent does this again on each selection change.
			AnglePreset.TypeConverterPreset = (AnglePreset)_program.AngleFormatPreset;
		}

		/// <summary>
		/// Compares the saved strings with the dock types' full names; any other string gives null.
		/// </summary>
		private IDockContent GetContentFromString(string s)
		{
			if (s == typeof(PropertyDock).ToString())
				return _propertyDock;
			else if (s == typeof(ElementsDock).ToString())
				return _elementsDock;
			else if (s == typeof(GraphDock).ToString())
				return _graphDock;
			else
				return null;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// The layout is saved after the base handler runs, even if a handler has set e.Cancel.
			DockPanel.SaveAsXml(_DockStateFileName);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			CurrentEditorWindow = null;
		}

		/// <summary>
		/// Redraws the graph and rebuilds the tree without marking the project changed, unlike
		/// NotifyProgramChanged.
		/// </summary>
		private void UpdateElements()
		{
			_graphDock.NotifyElementPropertyChanged();
			_elementsDock.Refresh_TreeNodes();
		}

		public void OpenCustomWindowDock(WyCustomWindow customWindow)
		{
			if (customWindow != null)
			{
				WyCustomWindowDock.Show(this, customWindow);
			}
		}

		private void FireSelectedElementChangedEvent()
		{
			// After the subscribers run, the angle preset is set again so converters use the
			// program's angle format for the new selection.
			SelectedElementChanged?.Invoke(_selectedElement);

			// changing angle format preset
			AnglePreset.TypeConverterPreset = (AnglePreset)_program.AngleFormatPreset;
		}

		#region Event Handler
		/// <summary>
		/// Opens a custom window dock for a custom window, or for the custom window that is the
		/// parent of a double-clicked display element; in every other case customWindow stays null
		/// and nothing opens.
		/// </summary>
		private void HandleGraphElementDoubleClickedEvent(object selectedElement, EventArgs e)
		{
			WyCustomWindow customWindow = selectedElement as WyCustomWindow;

			if (customWindow == null)
			{
				IWyDisplayElement displayElement = selectedElement as IWyDisplayElement;
				if (displayElement != null)
					customWindow = displayElement.DisplayElementParent as WyCustomWindow;
			}
			OpenCustomWindowDock(customWindow);
		}

		private void HandleTreeviewElementSelectedEvent(object selectedElement, EventArgs e)
		{
			// Items that are not IWyDynamElement, such as the program itself, become a null
			// selection.
			SelectedElement = selectedElement as IWyDynamElement;
		}

		/// <summary>
		/// A property edit can rename things, so the views, the custom window docks, the save
		/// button and the title are all refreshed, and the project is marked changed.
		/// </summary>
		private void HandleElementPropertyChangedEvent(object selectedElement, EventArgs e)
		{
			_graphDock.NotifyElementPropertyChanged();
			_elementsDock.Refresh_TreeNodes();
			_program.Project.SetProjectChanged();
			WyCustomWindowDock.NotifyPropertyChanged();
			UpdateButtons();
			Text = string.Format(Strings.Editor_Title, _program.Project.Name, _program.ProgramName);
		}
		#endregion

		public void AddElement(IWyDynamElement element)
		{
			// A null element, for example from a container that yields none, is ignored.
			if (element == null) return;

			_program.AddElement(element);
			// The element is selected before the tree holds its node; NotifyProgramChanged
			// rebuilds the tree, and Refresh_TreeNodes then selects the new node.
			SelectedElement = element;
			NotifyProgramChanged(element);
		}

		public void AddElement(DragDropContainer container)
		{
			AddElement(container.GetDynamElement(_program));
		}

		private void GraphDock_DragDropEvent(Object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(DragDropContainer)))
			{
				DragDropContainer container = e.Data.GetData(typeof(DragDropContainer)) as DragDropContainer;
				IWyDynamElement element = container.GetDynamElement(_program);
				AddElement(element);
			}
		}

		private void GraphDock_DragOverEvent(Object sender, DragEventArgs e)
		{
			// Only an exact Move or an exact Copy is accepted; when both are allowed as a combined
			// flag, Effect is left as it was.
			if (e.AllowedEffect == DragDropEffects.Move)
				e.Effect = DragDropEffects.Move;
			else if (e.AllowedEffect == DragDropEffects.Copy)
				e.Effect = DragDropEffects.Copy;
		}


		/// <summary>
		/// The project is always marked changed and the buttons updated; the views are refreshed
		/// only for a non-null element, and custom window docks only when the element is a display
		/// element.
		/// </summary>
		public void NotifyProgramChanged(IWyDynamElement changedElement)
		{
			_program.Project.SetProjectChanged();
			UpdateButtons();

			if (changedElement != null)
			{
				_graphDock.NotifyElementPropertyChanged();
				_elementsDock.Refresh_TreeNodes();

				if (changedElement is IWyDisplayElement)
					WyCustomWindowDock.NotifyCustomItemsChanged();
			}
		}

		/// <summary>
		/// Static form for callers that hold no editor reference; it forwards to the open editor
		/// when there is one.
		/// </summary>
		public static void NotifiyProgramChanged(IWyDynamElement changedElement)
		{
			if (CurrentEditorWindow != null)
			{
				CurrentEditorWindow.NotifyProgramChanged(changedElement);
			}
			else
			{
				if (WyProject.ActiveProject != null)
					WyProject.ActiveProject.SetProjectChanged();
			}
		}

		#region Button Handler
		private void buttonRemoveElement_Click(object sender, EventArgs e)
		{
			RemoveSelectedElement();
		}

		private void RemoveSelectedElement()
		{
			// Each removal gets the selection cast to its own kind, so only the call that matches
			// the element's kind receives a non-null argument.
			_program.RemoveInputElement(SelectedElement as IWyInputElement);
			_program.RemoveOutputElement(SelectedElement as IWyOutputElement);
			_program.RemoveSamplerElement(SelectedElement as WySamplerElementBase);

			// The views are notified while the element is still selected; clearing the selection
			// afterwards moves the tree to the program node.
			NotifyProgramChanged(SelectedElement);
			SelectedElement = null;
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			_program.Project.Save();
			UpdateButtons();
		}


		private void UpdateButtons()
		{
			// Save is enabled only while the project reports unsaved changes, which is why each
			// edit and each save calls this method.
			buttonSave.Enabled = _program.Project.ProgramChanged;
			buttonRemoveElement.Enabled = (SelectedElement != null);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			ShowHelpTopic();
		}

		private void ShowHelpTopic()
		{
			// Get Help Topic
			IWyHelpProvider pH = PropertyDock.SelectedElement as IWyHelpProvider;
			// Uses the topic of the element selected in the property dock when it provides one,
			// otherwise the general editor page.
			WyHelp.Show(pH != null ? pH.Topic : "EditorWindow.htm");
		}

		private void EditorWindow_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview lets the form see keys before the docks; a key counts as handled unless a
			// branch below resets this, and D and S stay handled even without Ctrl.
			e.Handled = true;

			switch (e.KeyCode)
			{
				case Keys.F1:
					ShowHelpTopic();
					break;

				case Keys.D:
					// Ctrl+D duplicates the selection, but only while the graph or the tree is
					// active.
					if ((e.Control == true) && (_graphDock.IsActivated || _elementsDock.IsActivated) && (_selectedElement != null))
					{
						IWyDynamElement newElement = _selectedElement.Clone() as IWyDynamElement;
						_program.AddElement(newElement);
						// Unlike AddElement, this notifies before selecting; the tree is rebuilt
						// first, so the setter's event finds the new node straight away.
						NotifyProgramChanged(newElement);
						SelectedElement = newElement;
					}
					break;
				case Keys.S:
					if (e.Control == true)
					{
						_program.Project.Save();
						UpdateButtons();
					}
					break;

				case Keys.Delete:
					// Delete only removes when the graph or tree is active; otherwise the key is
					// left unhandled and goes on to the focused control, such as the property
					// grid.
					if (_graphDock.IsActivated || _elementsDock.IsActivated)
					{
						RemoveSelectedElement();
						_graphDock.NotifyElementPropertyChanged();
						SelectedElement = null;
					}
					else
						e.Handled = false;
					break;

				default:
					e.Handled = false;
					break;
			}
		}

		private void dockPanel_DocumentDragged(object sender, EventArgs e)
		{
			Focus();
		}

		/// <summary>
		/// One handler serves both arrow buttons and tells them apart by sender; with no selection
		/// it does nothing.
		/// </summary>
		private void MoveElementUpDown_Click(object sender, EventArgs e)
		{
			#region error handling
			if (_selectedElement == null)
			{
				return;
			}
			#endregion

			if (sender == btnMoveElementUp)
			{
				Program.MoveElementUp(_selectedElement);
			}
			if (sender == btnMoveElementDown)
			{
				Program.MoveElementDown(_selectedElement);
			}
			// The static call reaches this window once it has loaded, because OnLoad has set
			// CurrentEditorWindow by then.
			NotifiyProgramChanged(SelectedElement);
		}
		#endregion

		public static void ResetWindowPositions()
		{
			try
			{
				// File.Delete does not throw for a missing file, so only real I/O or permission
				// failures reach the catch.
				File.Delete(_DockStateFileName);
			}
			catch (Exception ex)
			{
				WyDal.LogWarning("EditorWindow", "Unhandled Exception: {0}", ex.ToString());
			}
		}


        /// <summary>
        /// The devices dialog is modal; after it closes, the graph and tree are redrawn without
        /// marking the project changed.
        /// </summary>
        private void menuDevices_Click(object sender, EventArgs e)
        {
            using (WyDevices dlg = new WyDevices(WyProject.ActiveProject))
            {
                dlg.ShowDialog();
            }

            UpdateElements();
        }

        #region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditorWindow));
			this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.buttonSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonRemoveElement = new System.Windows.Forms.ToolStripButton();
			this.buttonHelp = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnMoveElementUp = new System.Windows.Forms.ToolStripButton();
			this.btnMoveElementDown = new System.Windows.Forms.ToolStripButton();
			this.menuDevices = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dockPanel
			// 
			this.dockPanel.AllowDrop = true;
			resources.ApplyResources(this.dockPanel, "dockPanel");
			this.dockPanel.DockBackColor = System.Drawing.SystemColors.Window;
			this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
			this.dockPanel.Name = "dockPanel";
			this.dockPanel.DocumentDragged += new System.EventHandler(this.dockPanel_DocumentDragged);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonSave,
            this.toolStripSeparator5,
            this.buttonRemoveElement,
            this.buttonHelp,
            this.toolStripSeparator1,
            this.btnMoveElementUp,
            this.btnMoveElementDown,
            this.menuDevices});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// buttonSave
			// 
			this.buttonSave.Image = global::lordaNor.Properties.Resources.actionSave;
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// buttonRemoveElement
			// 
			this.buttonRemoveElement.Image = global::lordaNor.Properties.Resources.buttonSubtract;
			resources.ApplyResources(this.buttonRemoveElement, "buttonRemoveElement");
			this.buttonRemoveElement.Name = "buttonRemoveElement";
			this.buttonRemoveElement.Click += new System.EventHandler(this.buttonRemoveElement_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.buttonHelp.Image = global::lordaNor.Properties.Resources.iconHelp16;
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btnMoveElementUp
			// 
			this.btnMoveElementUp.Image = global::lordaNor.Properties.Resources.buttonUp;
			resources.ApplyResources(this.btnMoveElementUp, "btnMoveElementUp");
			this.btnMoveElementUp.Name = "btnMoveElementUp";
			this.btnMoveElementUp.Click += new System.EventHandler(this.MoveElementUpDown_Click);
			// 
			// btnMoveElementDown
			// 
			this.btnMoveElementDown.Image = global::lordaNor.Properties.Resources.buttonDown;
			resources.ApplyResources(this.btnMoveElementDown, "btnMoveElementDown");
			this.btnMoveElementDown.Name = "btnMoveElementDown";
			this.btnMoveElementDown.Click += new System.EventHandler(this.MoveElementUpDown_Click);
			// 
			// menuDevices
			// 
			this.menuDevices.Image = global::lordaNor.Properties.Resources.elementSensor;
			resources.ApplyResources(this.menuDevices, "menuDevices");
			this.menuDevices.Name = "menuDevices";
			this.menuDevices.Click += new System.EventHandler(this.menuDevices_Click);
			// 
			// EditorWindow
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dockPanel);
			this.Controls.Add(this.toolStrip1);
			this.IsMdiContainer = true;
			this.KeyPreview = true;
			this.Name = "EditorWindow";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EditorWindow_KeyDown);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}
	#endregion

	#region ElementsDock
	/// <summary>
	/// Shows the program node and one category node per element type, grouped by separators; it
	/// raises the editor's selection changes and turns double-clicks and drags into new elements.
	/// </summary>
	class ElementsDock : DockContent
	{
		private readonly WyProgram _program;
		private readonly EditorWindow _editorWindow;

		private readonly WyEditorContextMenu _contextMenu;

		/// <summary>
		/// Wraps the program itself; the category fields below each hold a generic node for one
		/// element type, with that type's image index.
		/// </summary>
		private readonly TreeNode _programTreeNode;
		private readonly TreeNode _sensorsTreeNode;
        private readonly TreeNode _sensorsTemperatureTreeNode;
        private readonly TreeNode _constantsTreeNode;
		private readonly TreeNode _valueReadersTreeNode;
		private readonly TreeNode _subtractionElementsTreeNode;
		private readonly TreeNode _additionElementsTreeNode;
		private readonly TreeNode _movingAverageElementsTreeNode;
		private readonly TreeNode _samplerTreeNode;
		private readonly TreeNode _chartsTreeNode;
		private readonly TreeNode _customWindowsTreeNode;
		private readonly TreeNode _listReportsTreeNode;
		private readonly TreeNode _customReportsTreeNode;
		private readonly TreeNode _dataExportersTreeNode;

		public event EventHandler ElementSelectionChanged = delegate { };

		#region private variables
		private TreeView treeView;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		public ElementsDock(EditorWindow editorWindow)
		{
			_program = editorWindow.Program;
			_editorWindow = editorWindow;

			InitializeComponent();

			SuspendLayout();

			// One context menu is shared by every node; TreeNodeMouseUpEvent picks its contents by
			// node type.
			_contextMenu = new WyEditorContextMenu(_program, _editorWindow);
			_programTreeNode = new WyEditorTreeNode(_program);
			_sensorsTreeNode = new WyElementTreeNode<WySensorAngle>(_program, Strings.TreeNode_Sensors, WyEditorTreeNode.IdxSensor);
            _sensorsTemperatureTreeNode = new WyElementTreeNode<WySensorTemperature>(_program, Strings.TreeNode_SensorsTemperature, WyEditorTreeNode.IdxSensorTemperature);
            _constantsTreeNode = new WyElementTreeNode<WyConstant>(_program, Strings.TreeNode_Constants, WyEditorTreeNode.IdxConstant);
			_valueReadersTreeNode = new WyElementTreeNode<WyValueImporter>(_program, Strings.TreeNode_ValueReaders, WyEditorTreeNode.IdxValueReader);
			_samplerTreeNode = new WyElementTreeNode<WyStartStopSampler>(_program, Strings.TreeNode_Samplers, WyEditorTreeNode.IdxSampler);
			_subtractionElementsTreeNode = new WyElementTreeNode<WySubtraction>(_program, Strings.TreeNode_Subtraction, WyEditorTreeNode.IdxSubtraction);
			_additionElementsTreeNode = new WyElementTreeNode<WyAddition>(_program, Strings.TreeNode_Addition, WyEditorTreeNode.IdxAddition);
			_movingAverageElementsTreeNode = new WyElementTreeNode<WyMovingAverage>(_program, Strings.TreeNode_MovingAverage, WyEditorTreeNode.IdxMovAvg);
			_chartsTreeNode = new WyElementTreeNode<WyChart>(_program, Strings.TreeNode_Chart, WyEditorTreeNode.IdxChart);
			_customWindowsTreeNode = new WyElementTreeNode<WyCustomWindow>(_program, Strings.TreeNode_CustomWindow, WyEditorTreeNode.IdxCustomWindow);
			_listReportsTreeNode = new WyElementTreeNode<WyListReport>(_program, Strings.TreeNode_ListReport, WyEditorTreeNode.IdxListReport);
			_customReportsTreeNode = new WyElementTreeNode<WyCustomReport>(_program, Strings.TreeNode_CustomReport, WyEditorTreeNode.IdxCustomReport);
			// Unlike the other categories, this label is a literal and is not taken from Strings.
			_dataExportersTreeNode = new WyElementTreeNode<WyDataExporter>(_program, "Data Exporter", WyEditorTreeNode.IdxCsv);

			treeView.ImageList = WyEditorTreeNode.ImageList;
			// Text owner drawing lets TreeNodeDrawEvent draw separators and the Mono selection
			// highlight itself.
			treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
			treeView.DrawNode += TreeNodeDrawEvent;
			treeView.MouseUp += TreeNodeMouseUpEvent;
			// Keeps the selected node highlighted while another dock has focus.
			treeView.HideSelection = false;


			ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The nodes are added on load rather than in the constructor; the editor's selection
			// changes are followed only from this point on.
			LoadTreeViews();

			_editorWindow.SelectedElementChanged += EditorWindow_SelectedElementChangedHandler;
		}

		/// <summary>
		/// Each top-level category node refreshes itself, and the current editor selection is then
		/// looked up again so the highlighted node matches it.
		/// </summary>
		public void Refresh_TreeNodes()
		{
			foreach (var item in treeView.Nodes)
			{
				// Top-level nodes that are not WyElementTreeNode, such as the program node, are
				// skipped.
				WyElementTreeNode node = item as WyElementTreeNode;
				if (node != null)
					node.Refresh();
			}

			SelectNodeByElement(_editorWindow.SelectedElement);
		}

		private void LoadTreeViews()
		{
			SuspendLayout();

			// create tree nodes
			Refresh_TreeNodes();
			// add tree nodes
			treeView.Nodes.Add(_programTreeNode);
			// The order of the adds sets the order on screen: program; sensors, temperature
			// sensors, constants, readers; subtraction, addition, moving average; samplers;
			// charts, custom windows; data exporters; list and custom reports.
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_sensorsTreeNode);
            treeView.Nodes.Add(_sensorsTemperatureTreeNode);
            treeView.Nodes.Add(_constantsTreeNode);
			treeView.Nodes.Add(_valueReadersTreeNode);
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_subtractionElementsTreeNode);
			treeView.Nodes.Add(_additionElementsTreeNode);
			treeView.Nodes.Add(_movingAverageElementsTreeNode);
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_samplerTreeNode);
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_chartsTreeNode);
			treeView.Nodes.Add(_customWindowsTreeNode);
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_dataExportersTreeNode);
			treeView.Nodes.Add(new WyTreeNodeSeparator());
			treeView.Nodes.Add(_listReportsTreeNode);
			treeView.Nodes.Add(_customReportsTreeNode);

			#region expand all root nodes
			treeView.ExpandAll();
			#endregion
			#region set click event on treenode
			// Subscribed only after the tree is built, so selection changes during setup are not
			// passed on to the editor.
			treeView.AfterSelect += new TreeViewEventHandler(TreeNodeClickedEventHandler);
			#endregion

			ResumeLayout(false);
		}


		#region contextmenu handler
		private void TreeNodeMouseUpEvent(Object sender, MouseEventArgs mea)
		{
			// right mouse button pressed on tree node
			if (mea.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// get the treenode which was clicked, move the selection point
				TreeNode nd = treeView.GetNodeAt(mea.Location);
				// Right-clicking first selects the node under the cursor, which raises
				// AfterSelect, so the editor selection follows; on empty space nd is null, no menu
				// appears and the selection is cleared.
				treeView.SelectedNode = nd;

				// show context menu item based on selected tree node
				// Program element
				WyEditorTreeNode ed = nd as WyEditorTreeNode;
				if (ed != null)
				{
					// Program or element node: the menu acts on the attached item.
					_contextMenu.Show(ed, ed.AttachedItem as IWyDynamElement, Control.MousePosition);
				}

				// other elements
				WyElementTreeNode em = nd as WyElementTreeNode;
				if (em != null)
				{
					// Category node: the menu is built for the category's element type.
					_contextMenu.Show(em, em.NodeType, Control.MousePosition);
				}
			}
		}
		#endregion

		public void SelectNodeByElement(object element)
		{
			SelectNodeByElement(element, treeView.Nodes);
		}

		/// <summary>
		/// Searches depth first; a matching node's children are not searched, and if nothing
		/// matches the selection stays unchanged.
		/// </summary>
		private void SelectNodeByElement(object element, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				WyEditorTreeNode edNode = node as WyEditorTreeNode;
				// == on object compares references, so a distinct but equal element does not
				// match.
				if (edNode != null && edNode.AttachedItem == element)
				{
					treeView.SelectedNode = edNode;
					edNode.EnsureVisible();
				}
				else
					SelectNodeByElement(element, node.Nodes);
			}
		}

		#region Event handler
		public void EditorWindow_SelectedElementChangedHandler(IWyDynamElement selectedElement)
		{
			// With no selected element, the program node is highlighted instead.
			if (selectedElement != null)
				SelectNodeByElement(selectedElement);
			else
				SelectNodeByElement(_program);
		}

		private void RaiseElementSelectionChangedEvent(Object selectedElement)
		{
			ElementSelectionChanged?.Invoke(selectedElement, EventArgs.Empty);
		}

		private void TreeNodeClickedEventHandler(object sender, TreeViewEventArgs e)
		{
			// Only nodes with an attached item raise the event; selecting a category or separator
			// leaves the editor selection unchanged.
			WyEditorTreeNode selectedNode = treeView.SelectedNode as WyEditorTreeNode;
			if (selectedNode != null)
			{
				RaiseElementSelectionChangedEvent(selectedNode.AttachedItem);
			}
		}

		private void TreeNodeDrawEvent(object sender, System.Windows.Forms.DrawTreeNodeEventArgs e)
		{
			// Separators draw themselves; on Mono a selected node is painted with highlight
			// background and text; every other node uses default drawing.
			if ((e.Node as WyTreeNodeSeparator) != null)
				WyTreeNodeSeparator.Draw(e);
			else if ((e.State & TreeNodeStates.Selected) != 0 && Type.GetType("Mono.Runtime") != null)
			{
				// Mono's default drawing gives a selected node its highlight text colour only
				e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, e.Bounds);
				TextRenderer.DrawText(e.Graphics, e.Node.Text, treeView.Font, e.Bounds, System.Drawing.SystemColors.HighlightText, TextFormatFlags.VerticalCenter);
			}
			else
				e.DrawDefault = true;
		}
		#endregion

		#region Drag & Drop handler

		#region from tree to editor window
		private void treeView_ItemDrag(Object sender, ItemDragEventArgs e)
		{
			try
			{
				// The container's Operation sets the allowed effect, which GraphDock_DragOverEvent
				// turns into Move or Copy; a failure while building it or during the drag is only
				// logged.
				DragDropContainer dragContainer = DragDropContainer.FromTreeNode(e.Item as TreeNode);

				treeView.DoDragDrop(dragContainer, dragContainer.Operation);
			}
			catch (Exception ex)
			{
				Log.E("ElementsDock", ex);
			}
		}
		#endregion

		#region change mouse cursor when dragging tree node
		private void treeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// Copy and Move each get their own custom cursor; any other effect keeps the default
			// cursors.
			if (e.Effect == DragDropEffects.Copy)
			{
				e.UseDefaultCursors = false;
				Cursor.Current = CursorLoader.LoadCustomCursor(Properties.Resources.actionClone32);
			}
			if (e.Effect == DragDropEffects.Move)
			{
				e.UseDefaultCursors = false;
				Cursor.Current = CursorLoader.LoadCustomCursor(Properties.Resources.actionAdd_32);
			}
		}
		#endregion

		private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			try
			{
				if (e.Node != null)
				{
					// Double-clicking adds an element just as a drop on the graph does; a node
					// that yields no element is ignored by AddElement.
					DragDropContainer dataObject = DragDropContainer.FromTreeNode(e.Node);
					_editorWindow.AddElement(dataObject);
				}
			}
			catch (Exception ex)
			{
				Log.E("ElementsDock", ex);
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementsDock));
			treeView = new System.Windows.Forms.TreeView();
			SuspendLayout();
			// 
			// treeView
			// 
			treeView.AllowDrop = true;
			resources.ApplyResources(treeView, "treeView");
			treeView.Name = "treeView";
			treeView.ShowPlusMinus = false;
			treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(treeView_ItemDrag);
			treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(treeView_NodeMouseDoubleClick);
			treeView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(treeView_GiveFeedback);
			// 
			// ElementsDock
			// 
			resources.ApplyResources(this, "$this");
			CloseButton = false;
			CloseButtonVisible = false;
			Controls.Add(treeView);
			DockAreas = DockAreas.DockLeft | DockAreas.DockRight;
			Name = "ElementsDock";
			ResumeLayout(false);

		}

		#endregion
	}
	#endregion

	#region TreeNode Tags
	/// <summary>
	/// A tree node carrying an element type and a display element parent, using the same image
	/// whether it is selected or not.
	/// </summary>
	class DisplayElementsNode : TreeNode
	{
		public DisplayElementsNode(String text, int imageIndex, Type elementType, IWyDisplayElementParent elementParent)
			: base(text, imageIndex, imageIndex)
		{
			this.ElementType = elementType;
			this.ElementParent = elementParent;
		}

		public Type ElementType { get; private set; }
		public IWyDisplayElementParent ElementParent { get; private set; }
	}
	#endregion
}
