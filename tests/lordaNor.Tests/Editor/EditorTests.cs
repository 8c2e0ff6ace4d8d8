/*
 * Drives the program editor window the way a user would and checks what the project file holds
 * after saving. The constructor saves a dummy project to a temporary folder, opens an editor on
 * its first program and pumps messages so that every control exists before a test searches for it.
 * Elements are added by dropping element-tree nodes, changed through the property grid, the
 * property dock's buttons, the context menu and dialogs, then saved with the toolbar. Each test
 * ends by reading the file again through `Reload`, so only what the save wrote is checked. Private
 * buttons are reached by reflection, and `Application.DoEvents` follows each click so queued
 * window messages run before the asserts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Editor;
using lordaNor.Resources;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace lordaNor.Tests.Editor
{
    /// <summary>
    /// The program editor as the Edit button of a program pane opens it: elements are added from the
    /// element tree, changed in the property grid, saved with the toolbar and read back by the project.
    /// </summary>
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, named with a fresh GUID, so tests never share a
        /// project file; `Dispose` deletes it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "lordaNorEditorTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set in the constructor to the saved project file that `Reload` reads back.
        /// </summary>
        private readonly string _path;
        private readonly WyProgram _program;
        private readonly EditorWindow _editor;
        /// <summary>
        /// Disposed last in `Dispose`, after the editor is closed and the folder is deleted.
        /// </summary>
        private readonly MainWindow.TestSetup _settings = new MainWindow.TestSetup();

        public EditorTests()
        {
            Directory.CreateDirectory(_folder);
            _path = Path.Combine(_folder, "Editor.dyp");
            // The project is saved before the editor opens, so `_path` exists even for a test that
            // never presses Save.
            WyProject project = new WyProject(WyProject.CreationParameter.DummyProject | WyProject.CreationParameter.ForceActive);
            project.Save(_path);
            _program = project.Programs[0];
            _editor = new EditorWindow(_program, null);
            // `Show` followed by `DoEvents` lets the window create its handles and docked panes;
            // the control searches below find nothing before that.
            _editor.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The editor is closed and disposed, and messages are pumped, before the folder is
            // deleted, so no window still works with the project's files at that point.
            _editor.Close();
            _editor.Dispose();
            Application.DoEvents();
            Directory.Delete(_folder, true);
            _settings.Dispose();
        }

        /// <summary>
        /// Walks the control tree depth first and yields each parent before its children, so every
        /// nested control is found, not only direct children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control)) yield return child;
            }
        }

        /// <summary>
        /// Only top-level nodes are returned, and `Single` throws unless the editor holds exactly
        /// one `TreeView`.
        /// </summary>
        private IEnumerable<TreeNode> TreeNodes => AllControls(_editor).OfType<TreeView>().Single().Nodes.Cast<TreeNode>();

        /// <summary>
        /// Finds the category node whose `NodeType` is exactly `T`; a subclass does not match, and
        /// a missing or repeated category throws.
        /// </summary>
        private WyElementTreeNode Category<T>() => TreeNodes.OfType<WyElementTreeNode>().Single(n => n.NodeType == typeof(T));

        /// <summary>
        /// Relies on `AddElement` selecting the element it creates: the new element is read back
        /// from `SelectedElement` and cast to `T`.
        /// </summary>
        private T Add<T>() where T : class, IWyDynamElement
        {
            _editor.AddElement(DragDropContainer.FromTreeNode(Category<T>()));
            return (T)_editor.SelectedElement;
        }

        private void Toolbar(string name)
        {
            // Searches the top-level items of every tool strip by `Name`; `Single` fails if no
            // item or more than one item has that name.
            AllControls(_editor).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Name == name).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Reaches a button the form keeps in a private field, which may be either a tool-strip
        /// item or a plain `Button`.
        /// </summary>
        private static void Click(object owner, string field)
        {
            // The field is looked up on the runtime type only, so a private field declared in a
            // base class is not found and `GetValue` then fails on null.
            object item = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
            if (item is ToolStripItem toolStripItem) toolStripItem.PerformClick();
            else ((Button)item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The property pane is one of the dock panel's contents; `Single` asserts that exactly one
        /// is open.
        /// </summary>
        private PropertyDock PropertyDock => _editor.DockPanel.Contents.OfType<PropertyDock>().Single();

        /// <summary>
        /// Builds a new project from the file on disk, so the result reflects only what was saved
        /// and shares no objects with `_program`.
        /// </summary>
        private WyProgram Reload() => new WyProject(_path, false).Programs[0];

        /// <summary>
        /// Gathers input, sampler and output elements in that order; callers that compare sets of
        /// types sort first because this order differs from the order of adding.
        /// </summary>
        private static IEnumerable<IWyDynamElement> Elements(WyProgram program) =>
            program.InputElements.Cast<IWyDynamElement>().Concat(program.SamplerElements).Concat(program.OutputElements);

        [Fact]
        public void EachKindOfTheTreeIsAddedSavedAndLoadedBack()
        {
            List<WyElementTreeNode> categories = TreeNodes.OfType<WyElementTreeNode>().ToList();
            // The element tree offers 13 element kinds; the loop below adds one of each.
            Assert.Equal(13, categories.Count);

            foreach (WyElementTreeNode category in categories)
            {
                _editor.AddElement(DragDropContainer.FromTreeNode(category));
                Assert.IsType(category.NodeType, _editor.SelectedElement);
                // Dropping a category also adds one child node under it whose attached item is the
                // new element.
                Assert.Same(_editor.SelectedElement, ((WyEditorTreeNode)category.Nodes.Cast<TreeNode>().Single()).AttachedItem);
            }
            Toolbar("buttonSave");
            // Saving clears the project's changed flag.
            Assert.False(_program.Project.ProgramChanged);

            List<Type> loaded = Elements(Reload()).Select(e => e.GetType()).ToList();
            // Both sides are sorted by type name, since the reloaded program groups elements by
            // input, sampler and output rather than by the order of adding.
            Assert.Equal(categories.Select(c => c.NodeType).OrderBy(t => t.Name), loaded.OrderBy(t => t.Name));
        }

        [Fact]
        public void ElementsAreClonedMovedAndDeleted()
        {
            WyConstant first = Add<WyConstant>();
            TreeNode firstNode = Category<WyConstant>().Nodes[0];
            // Dragging an existing element's node, rather than its category, is a copy, so
            // dropping it clones that element.
            Assert.Equal(DragDropEffects.Copy, DragDropContainer.FromTreeNode(firstNode).Operation);
            _editor.AddElement(DragDropContainer.FromTreeNode(firstNode));
            var clone = (WyConstant)_editor.SelectedElement;
            Assert.NotSame(first, clone);
            // A clone gets its own element id, and it is appended after the original.
            Assert.NotEqual(first.ElementId, clone.ElementId);
            Assert.Equal(new IWyInputElement[] { first, clone }, _program.InputElements);

            Toolbar("btnMoveElementUp");
            // Moving the selected clone up swaps the two in the program list, and the tree text
            // follows the new order.
            Assert.Equal(new IWyInputElement[] { clone, first }, _program.InputElements);
            Assert.Equal(clone.ElementName, Category<WyConstant>().Nodes[0].Text);
            Toolbar("btnMoveElementDown");
            Assert.Equal(new IWyInputElement[] { first, clone }, _program.InputElements);

            // the property dock's Clone copies what it shows, its Delete removes it
            _editor.SelectedElement = first;
            Click(PropertyDock, "buttonClone");
            // The dock's Clone adds a third constant; its Delete then removes the element the dock
            // shows, bringing the count back to two.
            Assert.Equal(3, _program.InputElements.Count);
            Click(PropertyDock, "buttonDelete");
            Assert.Equal(2, _program.InputElements.Count);
            _editor.SelectedElement = first;
            Toolbar("buttonRemoveElement");
            Assert.DoesNotContain(first, _program.InputElements);

            Toolbar("buttonSave");
            // After `first` is removed only the clone remains, and that is what the saved file
            // holds.
            Assert.Equal(new[] { clone.ElementName }, Reload().InputElements.Select(e => e.ElementName));
        }

        [Fact]
        public void PropertiesChangedThroughTheGridsConvertersAreSaved()
        {
            WyConstant constant = Add<WyConstant>();
            WyStartStopSampler sampler = Add<WyStartStopSampler>();
            WyValueImporter importer = Add<WyValueImporter>();
            // The constant becomes the sampler's input, so the sampler's input list has one name
            // to render at the end of the test.
            sampler.AddInputElement(constant);

            WyPropertyGrid grid = AllControls(PropertyDock).OfType<WyPropertyGrid>().Single();
            // Selects an element in the editor, checks that the grid follows, climbs to the root
            // grid item and flattens the category level, so the result is the property rows of
            // every category.
            List<GridItem> Rows(IWyDynamElement element)
            {
                _editor.SelectedElement = element;
                Assert.Same(element, grid.SelectedObject);
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                return root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).ToList();
            }
            // only the editable properties are shown, under their names from EditorAttributes
            List<GridItem> rows = Rows(sampler);
            // Rows carry the display names from the resource class, while
            // `PropertyDescriptor.Name` still holds the code name.
            Assert.Contains(rows, r => r.Label == EditorAttributes.SamplerElement_SamplingInterval_Name);
            Assert.DoesNotContain(rows, r => r.PropertyDescriptor.Name == nameof(sampler.ElementId));

            // Parses text the way a user types it, with the row itself as converter context and
            // the current culture, then writes the result through the descriptor.
            void Set(IWyDynamElement element, string property, string text)
            {
                GridItem row = Rows(element).Single(r => r.PropertyDescriptor.Name == property);
                object value = row.PropertyDescriptor.Converter.ConvertFromString((ITypeDescriptorContext)row, System.Globalization.CultureInfo.CurrentCulture, text);
                row.PropertyDescriptor.SetValue(element, value);
            }
            // The grid's converter reads "2s" as two seconds, which the reload below checks as
            // `TimeSpan.FromSeconds(2)`.
            Set(sampler, nameof(sampler.SamplingInterval), "2s");
            // The localized word for disabled converts to `false` for `IsEnabled`.
            Set(sampler, nameof(sampler.IsEnabled), Strings.Generic_Disabled);
            Set(importer, nameof(importer.FilePath), Path.Combine(_folder, "values.vsdb"));
            // With a single input, the converter of the sampler's input list renders it as just
            // that element's name.
            Assert.Equal(constant.ElementName, TypeDescriptor.GetProperties(sampler)[nameof(sampler.InputElements)].Converter.ConvertToString(sampler.InputElements));

            Toolbar("buttonSave");
            WyProgram loaded = Reload();
            WySamplerElementBase loadedSampler = loaded.SamplerElements.Single();
            Assert.Equal(TimeSpan.FromSeconds(2), loadedSampler.SamplingInterval);
            Assert.False(loadedSampler.IsEnabled);
            Assert.Equal(constant.ElementName, loadedSampler.InputElements.Single().ElementName);
            // The importer's path is read back through its expanded form, which should equal the
            // absolute path that was set.
            Assert.Equal(Path.Combine(_folder, "values.vsdb"), loaded.InputElements.OfType<WyValueImporter>().Single().FilePath.ExpandedFilePath);
        }

        /// <summary>The grid's drop-down as a start/stop sampler's time editor meets it: the user picks a time.</summary>
        private sealed class TimePicker : ITypeDescriptorContext, System.Windows.Forms.Design.IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public DateTime Picked { get; set; }
            /// <summary>
            /// Hosts the editor's control in a temporary form and sets the picked value on it,
            /// which stands for the user's choice in the drop-down; the control is removed before
            /// the form is disposed, because disposing a form also disposes the controls it still
            /// contains.
            /// </summary>
            public void DropDownControl(Control control)
            {
                using (var dropDown = new Form())
                {
                    dropDown.Controls.Add(control);
                    dropDown.Show();
                    ((Forms.Editor.Editors.WyDateTimeEditorControl)control).DateTime = Picked;
                    dropDown.Controls.Remove(control);
                }
            }
            public object GetService(Type serviceType) => this;
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            /// <summary>
            /// Returning true lets the type editor go ahead with the change.
            /// </summary>
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }

        [Fact]
        public void ASamplersStartAndStopTimeArePickedInTheirEditorAndSaved()
        {
            WyStartStopSampler sampler = Add<WyStartStopSampler>();
            // The same picker serves as both context and service provider for the start and the
            // stop time.
            var picker = new TimePicker { Instance = sampler.StartStopTime };
            foreach (string name in new[] { nameof(WyStartStopTime.StartTime), nameof(WyStartStopTime.StopTime) })
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(sampler.StartStopTime)[name];
                var editor = (System.Drawing.Design.UITypeEditor)property.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                // Start and stop share the same day, minute and second and differ only in the
                // hour, 7 for the start and 18 for the stop, which the reload checks.
                picker.Picked = new DateTime(2031, 5, 6, name == nameof(WyStartStopTime.StartTime) ? 7 : 18, 8, 9);
                // The value returned by the time editor is written back through the property
                // descriptor, as the grid itself would do.
                property.SetValue(sampler.StartStopTime, editor.EditValue(picker, picker, property.GetValue(sampler.StartStopTime)));
            }

            Toolbar("buttonSave");
            WyStartStopTime loaded = ((WyStartStopSampler)Reload().SamplerElements.Single()).StartStopTime;
            Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), loaded.StartTime);
            Assert.Equal(new DateTime(2031, 5, 6, 18, 8, 9), loaded.StopTime);
        }

        [Fact]
        public void ACustomWindowItemIsAddedPreviewedAndSavedOnce()
        {
            WyCustomWindow window = Add<WyCustomWindow>();
            var menu = new WyEditorContextMenu(_program, _editor);
            // The context menu is shown for the custom window, so the label it adds belongs to
            // that window.
            menu.Show(window, Point.Empty);
            Click(menu, "_btnAddLabel");
            var label = (WyNumericDisplay)_editor.SelectedElement;
            Assert.Same(window, label.DisplayElementParent);
            // The new label is a child of the window, not a program output element: the outputs
            // still hold the window alone.
            Assert.Equal(new IWyOutputElement[] { window }, _program.OutputElements);
            Assert.Equal(new IWyDisplayElement[] { label }, window.DisplayElements);

            // the preview hosts the item; resizing it stores the window's size
            _editor.OpenCustomWindowDock(window);
            Application.DoEvents();
            WyCustomWindowDock dock = _editor.DockPanel.Contents.OfType<WyCustomWindowDock>().Single();
            Assert.Contains(label, AllControls(dock).OfType<IWyDisplayElement>());
            // Resizing the float window of the preview dock writes its client size into the
            // window's `WindowSize`.
            dock.FloatPane.FloatWindow.ClientSize = new Size(300, 200);
            Application.DoEvents();
            Assert.Equal(new Size(300, 200), window.WindowSize);
            dock.Close();

            // cloning the label, with its input, keeps it in its window only
            label.InputElement = Add<WyConstant>();
            _editor.SelectedElement = label;
            Click(PropertyDock, "buttonClone");
            // The cloned label goes into the same window, and the program's outputs still hold
            // just one element.
            Assert.Equal(2, window.DisplayElements.Count);
            Assert.Single(_program.OutputElements);

            Toolbar("buttonSave");
            WyCustomWindow loaded = (WyCustomWindow)Reload().OutputElements.Single();
            Assert.Equal(2, loaded.DisplayElements.Count);
            Assert.Equal(new Size(300, 200), loaded.WindowSize);
        }

        [Fact]
        public void ACustomReportPageIsEditedAndClonedWithItsItemsOnce()
        {
            WyCustomReport report = Add<WyCustomReport>();
            // The page is built and linked to the report directly, then filled through its editor
            // dialog.
            var page = new WyCustomPage(_program) { Title = "P" };
            report.CustomPages.AddLast(page);
            using (var dialog = new WyCustomPageEditorDialog(page))
            {
                dialog.Show();
                Application.DoEvents();
                Click(dialog, "btnAddLabel");
                Click(dialog, "btnAddTextLabel");
                Click(dialog, "btnAddBar");
                // Three add buttons give three items, each also hosted as a control in the dialog.
                Assert.Equal(3, page.DisplayElements.Count);
                Assert.Equal(3, AllControls(dialog).OfType<IWyDisplayElement>().Count());
                Click(dialog, "btnRemove");
                Assert.Equal(2, page.DisplayElements.Count);
                dialog.Close();
            }
            // closing the dialog takes every item off it
            Assert.All(page.DisplayElements, item => Assert.Null(((Control)item).Parent));

            // Dropping the report's own node clones it; the clone has a single page holding the
            // two items left after the removal.
            _editor.AddElement(DragDropContainer.FromTreeNode(Category<WyCustomReport>().Nodes[0]));
            var clone = (WyCustomReport)_editor.SelectedElement;
            Assert.Equal(2, clone.CustomPages.Single().DisplayElements.Count);
        }

        [Fact]
        public void TheGraphShowsTheElementsAndFollowsTheSelection()
        {
            WyConstant constant = Add<WyConstant>();
            WyAddition addition = Add<WyAddition>();
            addition.ElementPlusA = constant;
            // Notifying the editor of the change is what lets the graph pick up the new link to
            // the constant.
            _editor.NotifyProgramChanged(addition);

            Microsoft.Msagl.Drawing.Graph graph = AllControls(_editor.DockPanel.Contents.OfType<GraphDock>().Single()).OfType<WyGraphControl>().Single().GraphViewer.Graph;
            // Graph nodes carry their element in `UserData`, which is how the addition's node is
            // found.
            Microsoft.Msagl.Drawing.Node node = graph.NodeMap.Values.Single(n => n.UserData == addition);
            Assert.StartsWith(string.Format(Strings.Graph_Addition, addition.MultiplicationFactor), node.LabelText);
            // The link from the constant to the addition shows as an edge from the constant's node
            // to the addition's node.
            Assert.Contains(graph.Edges, e => e.SourceNode.UserData == constant && e.TargetNode == node);
            // The red channel of the node's color is compared with that of red.
            Assert.Equal(Microsoft.Msagl.Drawing.Color.Red.R, node.Attr.Color.R);

            using (var window = new WyProgramGraph(_program))
            {
                window.Show();
                Application.DoEvents();
                // The standalone program graph window shows as many nodes as the editor's graph
                // dock.
                Assert.Equal(graph.NodeMap.Count, AllControls(window).OfType<WyGraphControl>().Single().GraphViewer.Graph.NodeMap.Count);
            }
        }
    }
}
