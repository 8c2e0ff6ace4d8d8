/*
 * Draws a WyProgram as a directed MSAGL graph inside a GViewer and lets the user pan it, click
 * nodes and highlight them. RedrawNodes rebuilds the whole graph from the program's input, sampler
 * and output elements. It uses each ElementId as the node id and stores the element itself in
 * UserData, so edges can be added by id and clicks can be mapped back to elements. A mouse release
 * close to where the button was pressed becomes a node click, which goes to NodeClicked
 * subscribers or, when there are none, to HighlightNode. Zoom, the last selected node and the
 * highlighted element are kept in fields so each redraw restores them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Msagl.Drawing;
using Calsaria.Support.Units;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Controls
{
	internal partial class WyGraphControl : UserControl
	{
		private Graph _graph;
		private WyProgram _program;
		private static readonly Microsoft.Msagl.Drawing.Color BackgroundColorDisabled = Microsoft.Msagl.Drawing.Color.LightGray;
		private static readonly Microsoft.Msagl.Drawing.Color BackgroundColorWarning = Microsoft.Msagl.Drawing.Color.OrangeRed;
		private static readonly Microsoft.Msagl.Drawing.Color BorderColorSelected = Microsoft.Msagl.Drawing.Color.Red;
        private static readonly Microsoft.Msagl.Drawing.Color EdgeColorDefault = Microsoft.Msagl.Drawing.Color.Black;
        private static readonly Microsoft.Msagl.Drawing.Color EdgeColorHighlight = Microsoft.Msagl.Drawing.Color.DarkOrange;
        private const int LineWidthDefault = 1;
        private const int LineWidthBroad = 4;
		/// <summary>
		/// Holds the element passed to the last HighlightNode call. It is compared by reference
		/// against node UserData and reapplied after every redraw.
		/// </summary>
		object _highlightedElement;
		private const Shape ShapeInputElement = Shape.Circle;
		private const Shape ShapeSamplerElement = Shape.House;
        private const Shape ShapeOutputElement = Shape.Ellipse;
        private const Shape ShapeSerialPort = Shape.Box;
        private System.Drawing.Point _mouseDownLocation;

        const string CategoryGraphControl = "Graph Control";
        /// <summary>
        /// Only the mouse wheel handler updates this value, and RedrawNodes copies it back into the
        /// viewer.
        /// </summary>
        private double _lastZoomValue = 1.0; //to keep zoom value when changing visible graph.
        /// <summary>
        /// Set to the node that last matched in HighlightNode. Its edges are reset on the next
        /// highlight, and the view is centred on it after zooming and redrawing.
        /// </summary>
        private Node _lastSelectedNode;

        public WyGraphControl()
		{
			_graph = new Graph();
			// Assigning through the property runs RedrawNodes, which returns at once for null.
			// That early return keeps this call from reaching gViewer before InitializeComponent
			// creates it.
			Program = null;
		    EnableMousePan = true;
		    EnableMouseWheelZoom = false;

			InitializeComponent();

            gViewer.OutsideAreaBrush = new SolidBrush(System.Drawing.Color.White);
			gViewer.MouseWheel += MouseWheelEvent;
            gViewer.MouseDown += MouseDownEventHandler;
            gViewer.MouseUp += MouseUpEventHandler;
            gViewer.DoubleClick += GraphDoubleClickedEventHandler;
		}

        [Category(CategoryGraphControl)]
        public WyProgram Program
        {
            get { return _program; }
            set
            {
                _program = value;
                // Every assignment rebuilds the graph. Apart from calling RedrawNodes directly,
                // nothing else in this class triggers a rebuild.
                RedrawNodes();
            }
        }

	    [Browsable(false)]
	    public Microsoft.Msagl.GraphViewerGdi.GViewer GraphViewer => gViewer;
	    
        [DefaultValue(false)]
        [Category(CategoryGraphControl)]
        [Browsable(true)]
	    public bool EnableMouseWheelZoom { get; set; }

        [DefaultValue(true)]
        [Category(CategoryGraphControl)]
        [Browsable(true)]
	    public bool EnableMousePan { get; set; }

        [Category(CategoryGraphControl)]
        [Browsable(true)]
	    public double ZoomFactor
	    {
	        get { return gViewer.ZoomF; }
	        set { gViewer.ZoomF = value; }
	    }

        [DefaultValue(0.125)]
        [Category(CategoryGraphControl)]
        [Browsable(true)]
        public double ZoomFraction
	    {
		    get { return gViewer.ZoomFraction; }
		    set { gViewer.ZoomFraction = value; }
	    }

	    /// <summary>
	    /// Builds a fresh Graph rather than editing the old one, so every node attribute, highlight
	    /// colours included, starts from default and is reapplied at the end.
	    /// </summary>
	    public void RedrawNodes()
		{

		    // With no program, the viewer keeps whatever graph it last showed.
		    if (Program == null) return;
			_graph = new Graph();
		    _graph.Label.Text = Program.ProgramName;
		    _graph.Attr.LayerDirection = LayerDirection.TB;
		    _graph.Attr.OptimizeLabelPositions = true;

			foreach (IWyInputElement element in Program.InputElements)
			{
				// Node ids are the element ids formatted in invariant culture. Every AddEdge below
				// refers to nodes by the same strings, so both sides must format ids the same way.
				string source = element.ElementId.ToString(CultureInfo.InvariantCulture);
				Node source_node = _graph.AddNode(source);
                source_node.Attr.Shape = ShapeInputElement;
			    source_node.UserData = element;

				// Each type check is a separate if, and SetNodeLabel overwrites the label text. If
				// more than one check matched, the last call's text is the one shown.
				var el_sens = element as WySensorAngle;
				if (el_sens != null)
				{
					SetNodeLabel(source_node, Resources.Strings.Graph_Sensor, el_sens.ElementName); 
				}
                var el_sens_temp = element as WySensorTemperature;
                if (el_sens_temp != null)
                {
                    SetNodeLabel(source_node, Resources.Strings.Graph_SensorTemperature, el_sens_temp.ElementName); 
                }
                var el_const = element as WyConstant;
				if (el_const != null)
				{
                    SetNodeLabel(source_node, Resources.Strings.Graph_Contant, el_const.ElementName); 
				}
				var el_topl = element as WyValueImporter;
				if (el_topl != null)
				{
                    SetNodeLabel(source_node, Resources.Strings.Graph_ValueReader, el_topl.ElementName, el_topl.FilePath.CompactFilePath); 
				}
				var el_sub = element as WySubtraction;
				if (el_sub != null)
				{
                    SetNodeLabel(source_node, string.Format(Resources.Strings.Graph_Subtraction, el_sub.MultiplicationFactor), el_sub.ElementName); 
					if (el_sub.ElementPlus != null)
					{
					    // Edges run from the element that supplies a value to the one that
					    // consumes it. The + and - labels mark which operand each input is.
					    Edge edge = _graph.AddEdge(el_sub.ElementPlus.ElementId.ToString(CultureInfo.InvariantCulture), source);
                        edge.LabelText = "+";
					}
					if (el_sub.ElementMinus != null)
					{
                        Edge edge = _graph.AddEdge(el_sub.ElementMinus.ElementId.ToString(CultureInfo.InvariantCulture), source);
                        edge.LabelText = "-";
					}
				}
                var el_add = element as WyAddition;
                if (el_add != null)
                {
                    SetNodeLabel(source_node, string.Format(Resources.Strings.Graph_Addition, el_add.MultiplicationFactor), el_add.ElementName);
                    if (el_add.ElementPlusA != null)
                    {
                        Edge edge = _graph.AddEdge(el_add.ElementPlusA.ElementId.ToString(CultureInfo.InvariantCulture), source);
                        edge.LabelText = "+";
                    }
                    if (el_add.ElementPlusB != null)
                    {
                        Edge edge = _graph.AddEdge(el_add.ElementPlusB.ElementId.ToString(CultureInfo.InvariantCulture), source);
                        edge.LabelText = "+";
                    }
                }
                var el_avg = element as WyMovingAverage;
                if (el_avg != null)
                {
                    SetNodeLabel(source_node, string.Format(Resources.Strings.Graph_MovingAverage, Time.ToString(el_avg.AveragingTime)), el_avg.ElementName);
                    if (el_avg.InputElement != null)
                    {
                        _graph.AddEdge(el_avg.InputElement.ElementId.ToString(CultureInfo.InvariantCulture), source);
                    }
                }
			}
			// Only WyStartStopSampler elements get a node, shape, label and input edges in this
			// loop. Other sampler types are passed over.
			foreach (WySamplerElementBase element in Program.SamplerElements)
            {
				string source = element.ElementId.ToString(CultureInfo.InvariantCulture);
				
                var el_st_sa = element as WyStartStopSampler;
				if (el_st_sa != null)
				{
					Node source_node = _graph.AddNode(source);
					source_node.Attr.Shape = ShapeSamplerElement;
					source_node.UserData = element;
					if (!el_st_sa.IsEnabled) source_node.Attr.FillColor = BackgroundColorDisabled;
					SetNodeLabel(source_node, string.Format(Resources.Strings.Graph_Sampler, Time.ToString(el_st_sa.SamplingInterval)), el_st_sa.ElementName);
					// Each input the sampler reads becomes an edge into the sampler node.
					foreach (IWyInputElement input_element in element.InputElements)
					{
						string target = input_element.ElementId.ToString(CultureInfo.InvariantCulture);
						_graph.AddEdge(target, source);
					}
				}
			}
			foreach (IWyOutputElement element in Program.OutputElements)
			{
				string target = element.ElementId.ToString(CultureInfo.InvariantCulture);
				Node target_node = _graph.AddNode(target);
				target_node.Attr.Shape = ShapeOutputElement;
				target_node.UserData = element;
				// An enabled output with no sampler is filled orange-red unless it implements
				// IWyNoInput. A disabled output is grey whatever its wiring.
				if (element.IsEnabled)
				{
					if (element.SamplerElement == null && !(element is IWyNoInput)) 
                    {
                        target_node.Attr.FillColor = BackgroundColorWarning; 
                    }
				}
				else
				{
                    target_node.Attr.FillColor = BackgroundColorDisabled; 
				}

				// Custom windows get no sampler edge of their own. Their display children are
				// wired to samplers individually further down.
				if (!(element is WyCustomWindow) && element.SamplerElement != null)
				{
					var source = element.SamplerElement != null ? element.SamplerElement.ElementId.ToString(CultureInfo.InvariantCulture) : string.Empty;
					_graph.AddEdge(source, target);
				}
				var el = element as WyDataExporter;
				if (el != null)
				{
					var el_dataexp = el as WyDataExporter;
					if (el_dataexp != null)
					{
                        SetNodeLabel(target_node, "Data Exporter", el_dataexp.ElementName, el_dataexp.DataExporterFilePath.CompactFolderPath, el_dataexp.DataExporterFilePath.CompactFileName);
						// This shape override comes after the common ellipse set above, so data
						// exporter nodes are drawn as triple octagons.
						target_node.Attr.Shape = Shape.TripleOctagon;
					}
				}
				var el_chart = element as WyChart;
				if (el_chart != null)
				{
                    SetNodeLabel(target_node, Resources.Strings.Graph_Chart, el_chart.ElementName); 
				}
				var el_c_w = element as WyCustomWindow;
                if (el_c_w != null)
				{
                    SetNodeLabel(target_node, Resources.Strings.Graph_CustomWindow, el_c_w.ElementName); 
					foreach (IWyDisplayElement child in el_c_w.DisplayElements)
					{
						string target_child = child.ElementId.ToString(CultureInfo.InvariantCulture);
						Node child_node = _graph.AddNode(target_child);
                        child_node.Attr.Shape = Shape.Ellipse;
						child_node.UserData = child;
						// Each display child points at its window node, so the window gathers its
						// children the way other consumers gather their inputs.
						_graph.AddEdge(child_node.Id, target_node.Id);
						if (child.IsEnabled)
						{
							// A child counts as wired only with both a sampler and an input, which
							// is stricter than the check for top-level outputs.
							if ((child.SamplerElement == null || child.InputElement == null) && !(child is IWyNoInput)) { child_node.Attr.FillColor = BackgroundColorWarning; }
						}
						else
						{
                            child_node.Attr.FillColor = BackgroundColorDisabled;
						}
						var el_child_num = child as WyNumericDisplay;
						if (el_child_num != null)
						{
                            SetNodeLabel(child_node, Resources.Strings.Graph_Label, el_child_num.ElementName);
							
						}
						var el_child_text = child as WyTextLabel;
						if (el_child_text != null)
                        {
                            SetNodeLabel(child_node, Resources.Strings.Graph_TextLabel, el_child_text.ElementName); 
						}
						var el_child_bar = child as WyBarGraphDisplay;
						if (el_child_bar != null)
						{
                            SetNodeLabel(child_node, Resources.Strings.Graph_Bar, el_child_bar.ElementName); 
						}
						var el_child_img = child as WyImage;
						if (el_child_img != null)
						{
							SetNodeLabel(child_node, Resources.Strings.Graph_Image, el_child_img.ElementName, el_child_img.Image.Path);
						}
						if (child.SamplerElement != null)
						{
							string source = child.SamplerElement.ElementId.ToString(CultureInfo.InvariantCulture);
							_graph.AddEdge(source, child_node.Id);
						}

					}
				}

				var el_list_report = element as WyListReport;
                if (el_list_report != null)
                {
                    SetNodeLabel(target_node, Resources.Strings.Graph_ListReport, el_list_report.ElementName);
                }

				var el_report = element as WyCustomReport;
				if (el_report != null)
				{
					SetNodeLabel(target_node, Resources.Strings.Graph_CustomReport, el_report.ElementName, string.Format(Resources.Strings.CustomReport_PageCount, el_report.CustomPages.Count));
				}
			}

			// The margin is set in one pass after all nodes exist, so custom window children are
			// covered as well.
			foreach (Node n in _graph.NodeMap.Values)
			{
				n.Attr.LabelMargin = 5;
			}

			gViewer.Graph = _graph;
		    // Restoring zoom, centre and highlight after assigning the graph keeps the view steady
		    // across redraws. HighlightNode matches the stored element against the new nodes by
		    // reference.
		    gViewer.ZoomF = _lastZoomValue;
		    CenterToNode(_lastSelectedNode);
		    HighlightNode(_highlightedElement);
		}

        /// <summary>
        /// Puts the type on the first line and each extra text on its own quoted line. For type T
        /// with texts a and b, the label reads T, then "a", then "b" on separate lines.
        /// </summary>
        private void SetNodeLabel(Node node, string type, params string[] text)
		{
			if (node == null) return;
            node.Label.Text = type;
		    foreach (string s in text)
		    {
                node.LabelText = node.LabelText + "\n\"" + s + "\"";
		    }
		}

        private void MouseWheelEvent(object sender, MouseEventArgs e)
        {
            // Zooms one step in or out, chosen by the sign of Delta rather than its size. The new
            // zoom is saved so the next redraw keeps it.
            if (EnableMouseWheelZoom)
            {
                if (e.Delta > 0) gViewer.ZoomInPressed();
                else gViewer.ZoomOutPressed();
                _lastZoomValue = gViewer.ZoomF;
                CenterToNode(_lastSelectedNode);
            }
        }

        private void CenterToNode(Node node)
        {
            gViewer.CenterToGroup(node);
        }

        private void MouseDownEventHandler(object sender, MouseEventArgs e)
        {
            // The press point is kept so MouseUpEventHandler can tell a click from a pan.
            _mouseDownLocation = e.Location;
            if (e.Button == MouseButtons.Left && EnableMousePan)
            {
                gViewer.PanButtonPressed = true;
            }
            // Forwards the press to handlers attached to this UserControl. The viewer fills the
            // control at (0,0), so the coordinates match.
            OnMouseDown(e);
        }

        private void MouseUpEventHandler(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                gViewer.PanButtonPressed = false;
            }
            // This is the straight-line distance between press and release. From (0,0) to (6,8) it
            // is 10 and still counts as a click. To (6,9) it is about 10.8, so the release is
            // treated as a pan, raising no click and skipping OnMouseUp.
            double summed_delta = Math.Sqrt(Math.Pow(_mouseDownLocation.X - e.Location.X, 2) + Math.Pow(_mouseDownLocation.Y - e.Location.Y, 2));
            if (summed_delta > 10) return;
            // The viewer's current selection decides the node, not the release point. Anything
            // that is not a Node, or no selection at all, gives null.
            var selected_node = gViewer.SelectedObject as Node;
            RaiseNodeClickedEvent(selected_node, e.Button);
            OnMouseUp(e);
        }

        public void GraphDoubleClickedEventHandler(object sender, EventArgs e)
        {
            var selected_node = gViewer.SelectedObject as Node;
            RaiseNodeDoubleClickedEvent(selected_node);
        }

        public delegate void NodeClickedEventHandler(NodeSelectionEventArgs e);
        /// <summary>
        /// Both events start with an empty delegate, so they are never null and can be raised
        /// without a check.
        /// </summary>
        public event NodeClickedEventHandler NodeClicked = delegate { };
        public event NodeClickedEventHandler NodeDoubleClicked = delegate { };

        public class NodeSelectionEventArgs : EventArgs
        {
            public Node SelectedNode { get; internal set; }
            /// <summary>
            /// Filled from the node's UserData, which is the program element placed there by
            /// RedrawNodes.
            /// </summary>
            public object SelectedElement { get; internal set; }
            public MouseButtons MouseButton { get; internal set; }
        }

        private void RaiseNodeClickedEvent(Node selectedNode, MouseButtons mouseButton)
        {
            // Because of the empty default delegate, an invocation list longer than one means at
            // least one real subscriber.
            if (NodeClicked != null && NodeClicked.GetInvocationList().Length > 1)
            {
                NodeClicked(new NodeSelectionEventArgs
                {
                    SelectedNode = selectedNode,
                    SelectedElement = selectedNode != null ? selectedNode.UserData : null,
                    MouseButton = mouseButton
                });
            }
            else
            {
                //only call, if nobody is listening to the event
                HighlightNode(selectedNode != null ? selectedNode.UserData : null);
            }
        }

        private void RaiseNodeDoubleClickedEvent(Node node)
        {
            if (NodeDoubleClicked != null)
            {
                // MouseButton is left at its default here, since DoubleClick supplies no button.
                NodeDoubleClicked(new NodeSelectionEventArgs
                {
                    SelectedNode = node,
                    SelectedElement = node == null ? null : node.UserData
                });
            }
        }

        /// <summary>
        /// Works in three stages: reset every node border, reset the edges of the previously
        /// selected node, then mark the node whose UserData is the element along with the elements
        /// feeding it. Passing an element that has no node clears the visible highlight but leaves
        /// _lastSelectedNode unchanged.
        /// </summary>
        public void HighlightNode(object element)
        {
            _highlightedElement = element;

            foreach (Node n_old in _graph.NodeMap.Values)
            {
                n_old.Attr.Color = EdgeColorDefault;
                n_old.Attr.LineWidth = LineWidthDefault;
            }

            if (_lastSelectedNode != null)
            {
                foreach (Edge e in _lastSelectedNode.Edges)
                {
                    e.Attr.Color = EdgeColorDefault;
                    e.Attr.LineWidth = LineWidthDefault;
                }
            }

            foreach (Node n in _graph.NodeMap.Values)
		    {
                // Object == is reference equality here, so only the exact instance stored in
                // UserData matches.
                if (n.UserData == element)
                {
                    n.Attr.Color = BorderColorSelected;
                    n.Attr.LineWidth = LineWidthBroad;
                    _lastSelectedNode = n;

                    foreach (Edge e in n.Edges)
                    {
                        e.Attr.Color = EdgeColorHighlight;
                        e.Attr.LineWidth = LineWidthBroad;
                    }

                    // Inputs of the matched node are marked in the secondary orange colour: an
                    // output's sampler, or the input or inputs of a container element.
                    var output_element = n.UserData as IWyOutputElement;
                    if (output_element != null) HighlightWithSecondaryColour(output_element.SamplerElement);

                    var single_input_container = n.UserData as IwySingleInputElementContainer;
                    if (single_input_container != null) HighlightWithSecondaryColour(single_input_container.InputElement);

                    var multi_input_container = n.UserData as IWyMultiInputElementContainter;
                    if (multi_input_container != null) foreach (var input_element in multi_input_container.InputElements) HighlightWithSecondaryColour(input_element);
                }
		    }
            // Repaints after all attribute changes, then centres on the matched node, or on the
            // previous one if nothing matched.
            gViewer.Refresh();
            CenterToNode(_lastSelectedNode);
		}

        /// <summary>
        /// Scans every node because the lookup is by element reference, while the graph is keyed by
        /// id string.
        /// </summary>
        private void HighlightWithSecondaryColour(IWyDynamElement element)
        {
            foreach (Node n in _graph.NodeMap.Values)
            {
                if (n.UserData == element)
                {
                    n.Attr.Color = EdgeColorHighlight;
                    n.Attr.LineWidth = LineWidthBroad;
                }
            }
        }

        /// <summary>
        /// These handlers re-raise the viewer's drag events on this control, so drop handling can
        /// subscribe to WyGraphControl itself. The designer sets AllowDrop on both the viewer and
        /// the control.
        /// </summary>
        private void gViewer_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        private void gViewer_DragEnter(object sender, DragEventArgs e)
        {
            OnDragEnter(e);
        }

        private void gViewer_DragLeave(object sender, EventArgs e)
        {
            OnDragLeave(e);
        }

        private void gViewer_DragOver(object sender, DragEventArgs e)
        {
            OnDragOver(e);
        }

        private void gViewer_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            OnGiveFeedback(e);
        }

        private void gViewer_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            OnQueryContinueDrag(e);
        }
	}
}
