/*
 * Shows the editor's current selection in a property grid and falls back to the program itself
 * when nothing is selected. It offers delete and clone only for program elements. Grid edits raise
 * ElementChanged with the edited element, and both delete and clone mark the project changed.
 * Every assignment to SelectedElement also updates which buttons are visible.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements;
using WeifenLuo.WinFormsUI.Docking;
using lordaNor.Elements.OutputElements.DisplayElements;


namespace lordaNor.Forms.Editor
{
	internal partial class PropertyDock : DockContent
	{
		private readonly EditorWindow _editorWindow;
		private readonly WyProgram _program;

		public PropertyDock(EditorWindow editorWindow)
		{
			_editorWindow = editorWindow;
			_program = editorWindow.Program;
			InitializeComponent();
			propertyGrid.PropertyValueChanged += HandlePropertyChangedEvent;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_editorWindow.SelectedElementChanged += EditorWindow_SelectedElementChangedHandler;
			// The program is shown until the first selection arrives. Because it is not an
			// IWyDynamElement, both buttons stay hidden.
			SelectedElement = _program;
		}

		void EditorWindow_SelectedElementChangedHandler(IWyDynamElement selectedElement)
		{
			SelectedElement = (object)selectedElement ?? _program;
		}

		private void RaiseElementChangedEvent(IWyDynamElement changedElement)
		{
			if (ElementChanged != null)
			{
				ElementChanged(changedElement, EventArgs.Empty);
			}
		}

		private void HandlePropertyChangedEvent(object sender, PropertyValueChangedEventArgs e)
		{
			// When the grid shows the program rather than an element, listeners receive null.
			RaiseElementChangedEvent(propertyGrid.SelectedObject as IWyDynamElement);
		}

		private void UpdateButtonVisibility()
		{
			if (SelectedElement is IWyDynamElement)
			{
				buttonDelete.Visible = true;
				buttonClone.Visible = true;
			}
			else
			{
				buttonDelete.Visible = false;
				buttonClone.Visible = false;
			}
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			_program.RemoveElement(SelectedElement);
			if (ReferenceEquals(_editorWindow.SelectedElement, SelectedElement))
				_editorWindow.SelectedElement = null;
			// Clearing the selection hides both buttons, since null is not an IWyDynamElement.
			// Listeners then get null as the sender.
			SelectedElement = null;
			RaiseElementChangedEvent(null);
			_program.Project.SetProjectChanged();
		}

		private void buttonClone_Click(object sender, EventArgs e)
		{
			if (propertyGrid.SelectedObject is IWyDynamElement selected)
			{
				var clone = selected.Clone() as IWyDynamElement;
				_program.AddElement(clone);
				_editorWindow.NotifyProgramChanged(clone);
				_editorWindow.SelectedElement = clone;
				_program.Project.SetProjectChanged();
			}
		}
	}
}
