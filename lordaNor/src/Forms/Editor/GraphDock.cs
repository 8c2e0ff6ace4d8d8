/*
 * Hosts the program graph as a document tab and keeps it in step with the editor window's
 * selection in both directions. A node click writes EditorWindow.SelectedElement, and the window's
 * SelectedElementChanged event highlights the matching node. The graph control's Program and the
 * selection subscription are both set only in OnLoad, so the graph is empty until the dock loads.
 * Releasing the right mouse button opens the shared context menu, and drag events on the graph are
 * raised again as the dock's own.
 */
using System;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Editor
{
	internal partial class GraphDock : DockContent
	{
		private readonly WyProgram _program;
		private readonly EditorWindow _editorWindow;

		// cms to show on a click on task node
		private readonly WyEditorContextMenu _contextMenu;

		/// <summary>
		/// Starts with an empty handler, so raising it never meets a null delegate. The
		/// double-clicked element is passed as the sender, not as event data.
		/// </summary>
		public event EventHandler ElementDoubleClicked = delegate { };

		public GraphDock(EditorWindow editorWindow)
		{
			_program = editorWindow.Program;
			_editorWindow = editorWindow;
			// One menu instance is built per dock and reused for every right click.
			_contextMenu = new WyEditorContextMenu(_program, _editorWindow);

			InitializeComponent();
			graphControl.EnableMouseWheelZoom = true;
			graphControl.NodeClicked += HandleGraphNodeSelectionChanged;
			graphControl.NodeDoubleClicked += HandleGraphNodeDoubleClicked;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			graphControl.Program = _program;

			_editorWindow.SelectedElementChanged += EditorWindow_SelectedElementChangedHandler;
		}

		public void NotifyElementPropertyChanged()
		{
			{
				// Redraws every node rather than a single one, so callers need not say which
				// element changed.
				graphControl.RedrawNodes();
			}
		}

		private void HandleGraphNodeSelectionChanged(WyGraphControl.NodeSelectionEventArgs e)
		{
			// A node whose element is not an IWyDynamElement gives null, which clears the editor's
			// selection.
			_editorWindow.SelectedElement = e.SelectedElement as IWyDynamElement;
		}

		private void RaiseElementDoubleClickedEvent(object selectedElement)
		{
			if (ElementDoubleClicked != null)
			{
				ElementDoubleClicked(selectedElement, EventArgs.Empty);
			}
		}

		private void HandleGraphNodeDoubleClicked(WyGraphControl.NodeSelectionEventArgs e)
		{
			RaiseElementDoubleClickedEvent(e.SelectedElement);
		}

		private void graphControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void graphControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Uses the editor's current selection rather than the node under the pointer, and
			// opens at the screen cursor position. With nothing selected, no menu appears.
			if (e.Button == System.Windows.Forms.MouseButtons.Right && _editorWindow.SelectedElement != null)
			{
				_contextMenu.Show(_editorWindow.SelectedElement, System.Windows.Forms.Cursor.Position);
			}
		}

		public void EditorWindow_SelectedElementChangedHandler(IWyDynamElement selectedElement)
		{
			graphControl.HighlightNode(selectedElement);
		}

		private void graphControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// These handlers pass the graph control's drag events to the dock's own OnDrag
			// methods, so handlers attached to the dock also see drags over the graph.
			OnDragDrop(e);
		}

		private void graphControl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			OnDragEnter(e);
		}

		private void graphControl_DragLeave(object sender, EventArgs e)
		{
			OnDragLeave(e);
		}

		private void graphControl_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			OnDragOver(e);
		}

		private void graphControl_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			OnGiveFeedback(e);
		}

		private void graphControl_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
		{
			OnQueryContinueDrag(e);
		}
	}
}
