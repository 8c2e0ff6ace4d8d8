/*
 * STAND-IN for the Windows Forms graph viewer of MSAGL (Microsoft.Msagl.GraphViewerGdi.GViewer),
 * which isn't served. A plain viewer: it lays the nodes out in layers from top to bottom following
 * the edges, draws the nodes (shape, fill, outline, label) and the edges (lines with arrows and
 * labels), zooms and pans, and sets SelectedObject to the node under the mouse. The mouse, drag and
 * double-click events are the normal Control events. The toolbar settings the designer sets are kept
 * as set: this viewer has no toolbar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Msagl.Drawing;
using DColor = System.Drawing.Color;
using MColor = Microsoft.Msagl.Drawing.Color;

namespace Microsoft.Msagl.GraphViewerGdi {
    /// <summary>Layout method asked for; the viewer always lays out in layers.</summary>
    public enum LayoutMethod {
        /// <summary>
        /// The library's LayoutMethod has further members; this stub has only MDS, and
        /// CurrentLayoutMethod is stored but never read, so the layered layout below is used
        /// whatever is set.
        /// </summary>
        MDS
    }

    public class GViewer : UserControl {
        private const float LayerSeparation = 40f;
        private const float NodeSeparation = 20f;
        private const float ExtentPadding = 10f;
        private const float ArrowLength = 8f;
        private const float ArrowWidth = 4f;

        private Graph _graph;
        private readonly Dictionary<Node, RectangleF> _bounds = new Dictionary<Node, RectangleF>();
        private RectangleF _graphLabelBounds;
        private RectangleF _extent;
        private PointF _center;
        private double _zoomF = 1.0;
        private Point _lastMouse;

        public GViewer() {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = DColor.White;
        }

        #region settings of the designer (kept as set)

        /// <summary>
        /// AsyncLayout is ignored here: the Graph setter always runs CalculateLayout on the
        /// caller's thread, whereas MSAGL's viewer with this set lays the graph out in the
        /// background.
        /// </summary>
        [DefaultValue(false)] public bool AsyncLayout { get; set; }
        [DefaultValue(false)] public bool BackwardEnabled { get; set; }
        [DefaultValue(false)] public bool ForwardEnabled { get; set; }
        [DefaultValue(true)] public bool BuildHitTree { get; set; } = true;
        public LayoutMethod CurrentLayoutMethod { get; set; }
        [DefaultValue(false)] public bool LayoutAlgorithmSettingsButtonVisible { get; set; }
        [DefaultValue(false)] public bool LayoutEditingEnabled { get; set; }
        /// <summary>
        /// MouseHitDistance is ignored here: NodeAt hits only points inside a node's outline,
        /// whereas MSAGL uses this distance as the tolerance for picking an object near the mouse.
        /// </summary>
        public double MouseHitDistance { get; set; }
        [DefaultValue(false)] public bool NavigationVisible { get; set; }
        /// <summary>
        /// NeedToCalculateLayout is ignored here: setting Graph always lays the graph out anew,
        /// whereas MSAGL with this set to false keeps the geometry the graph already has.
        /// </summary>
        [DefaultValue(true)] public bool NeedToCalculateLayout { get; set; } = true;
        [DefaultValue(false)] public bool SaveAsImageEnabled { get; set; }
        [DefaultValue(false)] public bool SaveAsMsaglEnabled { get; set; }
        [DefaultValue(false)] public bool SaveButtonVisible { get; set; }
        [DefaultValue(false)] public bool SaveGraphButtonVisible { get; set; }
        [DefaultValue(false)] public bool SaveInVectorFormatEnabled { get; set; }
        [DefaultValue(false)] public bool ToolBarIsVisible { get; set; }
        public double ZoomWindowThreshold { get; set; }

        #endregion

        /// <summary>The graph shown; setting it lays it out anew.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Graph Graph {
            get { return _graph; }
            set {
                _graph = value;
                SelectedObject = null;
                CalculateLayout();
                Invalidate();
            }
        }

        /// <summary>Zoom relative to the whole graph fitting the window (1).</summary>
        public double ZoomF {
            get { return _zoomF; }
            set {
                _zoomF = Math.Max(0.01, Math.Min(100.0, value));
                Invalidate();
            }
        }

        /// <summary>Step of ZoomInPressed and ZoomOutPressed.</summary>
        public double ZoomFraction { get; set; } = 0.5;

        /// <summary>While true, dragging with the left mouse button moves the view.</summary>
        [DefaultValue(false)]
        public bool PanButtonPressed { get; set; }

        /// <summary>Paints the window outside the graph's area.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush OutsideAreaBrush { get; set; }

        /// <summary>The node under the mouse, or null.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject { get; private set; }

        public void ZoomInPressed() {
            ZoomF = ZoomF * (1.0 + ZoomFraction);
        }

        public void ZoomOutPressed() {
            ZoomF = ZoomF / (1.0 + ZoomFraction);
        }

        /// <summary>Centres the view on the given nodes of the graph; others are ignored.</summary>
        public void CenterToGroup(params object[] objects) {
            var boxes = (objects ?? new object[0]).OfType<Node>().Where(_bounds.ContainsKey).Select(n => _bounds[n]).ToList();
            if (boxes.Count == 0) {
                return;
            }
            float left = boxes.Min(b => b.Left), top = boxes.Min(b => b.Top);
            float right = boxes.Max(b => b.Right), bottom = boxes.Max(b => b.Bottom);
            _center = new PointF((left + right) / 2, (top + bottom) / 2);
            Invalidate();
        }

        #region layout

        private void CalculateLayout() {
            _bounds.Clear();
            _graphLabelBounds = RectangleF.Empty;
            _extent = RectangleF.Empty;
            if (_graph == null) {
                return;
            }
            List<Node> nodes = _graph.NodeMap.Values.ToList();
            var sizes = new Dictionary<Node, SizeF>();
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap)) {
                foreach (Node node in nodes) {
                    sizes[node] = ShapeSize(node, g.MeasureString(node.LabelText ?? "", Font));
                }
                if (!string.IsNullOrEmpty(_graph.Label.Text)) {
                    _graphLabelBounds.Size = g.MeasureString(_graph.Label.Text, Font) + new SizeF(10, 0);
                }
            }

            // layers: the longest path from a node without incoming edges, edges closing a cycle left out
            var layer = Layers(nodes);
            var layers = nodes.GroupBy(n => layer[n]).OrderBy(grp => grp.Key).Select(grp => grp.ToList()).ToList();

            // order in a layer: the mean position of the predecessors in the layers above
            var position = new Dictionary<Node, float>();
            foreach (List<Node> row in layers) {
                var ordered = row.Select((n, i) => new {
                    Node = n,
                    Key = n.InEdges.Select(e => e.SourceNode).Where(position.ContainsKey).Select(p => position[p]).DefaultIfEmpty(float.MaxValue).Average(),
                    Index = i
                }).OrderBy(x => x.Key).ThenBy(x => x.Index).Select(x => x.Node).ToList();
                row.Clear();
                row.AddRange(ordered);
                for (int i = 0; i < row.Count; i++) {
                    position[row[i]] = i;
                }
            }

            float y = _graphLabelBounds.Height > 0 ? _graphLabelBounds.Height + LayerSeparation / 2 : 0;
            foreach (List<Node> row in layers) {
                float width = row.Sum(n => sizes[n].Width) + NodeSeparation * (row.Count - 1);
                float height = row.Max(n => sizes[n].Height);
                float x = -width / 2;
                foreach (Node node in row) {
                    SizeF size = sizes[node];
                    _bounds[node] = new RectangleF(x, y + (height - size.Height) / 2, size.Width, size.Height);
                    x += size.Width + NodeSeparation;
                }
                y += height + LayerSeparation;
            }
            _graphLabelBounds.Location = new PointF(-_graphLabelBounds.Width / 2, 0);

            RectangleF extent = _graphLabelBounds;
            foreach (RectangleF box in _bounds.Values) {
                extent = extent.IsEmpty ? box : RectangleF.Union(extent, box);
            }
            extent.Inflate(ExtentPadding, ExtentPadding);
            _extent = extent;
            _center = new PointF(extent.X + extent.Width / 2, extent.Y + extent.Height / 2);
        }

        private static Dictionary<Node, int> Layers(List<Node> nodes) {
            // depth-first search marks the edges that close a cycle
            var state = new Dictionary<Node, int>();
            var backEdges = new HashSet<Edge>();
            foreach (Node start in nodes) {
                if (state.ContainsKey(start)) {
                    continue;
                }
                var stack = new Stack<KeyValuePair<Node, IEnumerator<Edge>>>();
                state[start] = 1;
                stack.Push(new KeyValuePair<Node, IEnumerator<Edge>>(start, start.OutEdges.GetEnumerator()));
                while (stack.Count > 0) {
                    var top = stack.Peek();
                    if (!top.Value.MoveNext()) {
                        state[top.Key] = 2;
                        stack.Pop();
                        continue;
                    }
                    Edge edge = top.Value.Current;
                    state.TryGetValue(edge.TargetNode, out int targetState);
                    if (targetState == 1) {
                        backEdges.Add(edge);
                    } else if (targetState == 0) {
                        state[edge.TargetNode] = 1;
                        stack.Push(new KeyValuePair<Node, IEnumerator<Edge>>(edge.TargetNode, edge.TargetNode.OutEdges.GetEnumerator()));
                    }
                }
            }

            // longest path in topological order
            var layer = nodes.ToDictionary(n => n, n => 0);
            var incoming = nodes.ToDictionary(n => n, n => n.InEdges.Count(e => !backEdges.Contains(e)));
            var ready = new Queue<Node>(nodes.Where(n => incoming[n] == 0));
            while (ready.Count > 0) {
                Node node = ready.Dequeue();
                foreach (Edge edge in node.OutEdges.Where(e => !backEdges.Contains(e))) {
                    layer[edge.TargetNode] = Math.Max(layer[edge.TargetNode], layer[node] + 1);
                    if (--incoming[edge.TargetNode] == 0) {
                        ready.Enqueue(edge.TargetNode);
                    }
                }
            }
            return layer;
        }

        private static SizeF ShapeSize(Node node, SizeF text) {
            float margin = Math.Max(0, node.Attr.LabelMargin) + 2;
            float w = text.Width + 2 * margin, h = text.Height + 2 * margin;
            switch (node.Attr.Shape) {
                case Shape.Circle:
                    float d = (float)Math.Sqrt(w * w + h * h);
                    return new SizeF(d, d);
                case Shape.Ellipse:
                    return new SizeF(w * 1.42f, h * 1.42f);
                case Shape.House:
                    return new SizeF(w, h + h * 0.5f);
                case Shape.TripleOctagon:
                    return new SizeF(w + h * 0.6f + 12, h + 12);
                default:
                    return new SizeF(w, h);
            }
        }

        #endregion

        #region drawing

        private float ViewScale {
            get {
                if (_extent.Width <= 0 || _extent.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0) {
                    return 1f;
                }
                float fit = Math.Min(ClientSize.Width / _extent.Width, ClientSize.Height / _extent.Height);
                return fit * (float)_zoomF;
            }
        }

        /// <summary>
        /// The centre asked for, kept where the view stays on the graph as scrolling would: a graph
        /// smaller than the window stays in its middle.
        /// </summary>
        private PointF ViewCenter {
            get {
                float scale = ViewScale;
                float halfWidth = ClientSize.Width / 2f / scale, halfHeight = ClientSize.Height / 2f / scale;
                return new PointF(Clamp(_center.X, _extent.Left + halfWidth, _extent.Right - halfWidth),
                                  Clamp(_center.Y, _extent.Top + halfHeight, _extent.Bottom - halfHeight));
            }
        }

        private static float Clamp(float value, float min, float max) {
            return min > max ? (min + max) / 2 : Math.Max(min, Math.Min(max, value));
        }

        private Matrix ViewTransform() {
            var matrix = new Matrix();
            matrix.Translate(ClientSize.Width / 2f, ClientSize.Height / 2f);
            matrix.Scale(ViewScale, ViewScale);
            PointF center = ViewCenter;
            matrix.Translate(-center.X, -center.Y);
            return matrix;
        }

        private PointF ToGraph(Point point) {
            using (Matrix matrix = ViewTransform()) {
                matrix.Invert();
                var points = new[] { new PointF(point.X, point.Y) };
                matrix.TransformPoints(points);
                return points[0];
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (_graph == null) {
                base.OnPaint(e);
                return;
            }
            using (Matrix matrix = ViewTransform()) {
                if (OutsideAreaBrush != null) {
                    g.FillRectangle(OutsideAreaBrush, ClientRectangle);
                    var corners = new[] { _extent.Location, new PointF(_extent.Right, _extent.Bottom) };
                    matrix.TransformPoints(corners);
                    using (var back = new SolidBrush(BackColor)) {
                        g.FillRectangle(back, RectangleF.FromLTRB(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y));
                    }
                }
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Transform = matrix;
            }
            using (var textBrush = new SolidBrush(DColor.Black))
            using (var centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) {
                if (!string.IsNullOrEmpty(_graph.Label.Text)) {
                    g.DrawString(_graph.Label.Text, Font, textBrush, _graphLabelBounds, centered);
                }
                foreach (Edge edge in _graph.Edges) {
                    DrawEdge(g, edge, textBrush, centered);
                }
                foreach (KeyValuePair<Node, RectangleF> item in _bounds) {
                    DrawNode(g, item.Key, item.Value, textBrush, centered);
                }
            }
            g.ResetTransform();
            base.OnPaint(e);
        }

        private void DrawNode(Graphics g, Node node, RectangleF box, Brush textBrush, StringFormat format) {
            using (var fill = new SolidBrush(ToColor(node.Attr.FillColor)))
            using (var pen = new Pen(ToColor(node.Attr.Color), (float)Math.Max(0.5, node.Attr.LineWidth))) {
                RectangleF textBox = box;
                switch (node.Attr.Shape) {
                    case Shape.Circle:
                    case Shape.Ellipse:
                        g.FillEllipse(fill, box);
                        g.DrawEllipse(pen, box.X, box.Y, box.Width, box.Height);
                        break;
                    case Shape.House:
                        float roof = box.Height / 3;
                        var house = new[] {
                            new PointF(box.Left, box.Top + roof), new PointF(box.Left + box.Width / 2, box.Top),
                            new PointF(box.Right, box.Top + roof), new PointF(box.Right, box.Bottom), new PointF(box.Left, box.Bottom)
                        };
                        g.FillPolygon(fill, house);
                        g.DrawPolygon(pen, house);
                        textBox = RectangleF.FromLTRB(box.Left, box.Top + roof, box.Right, box.Bottom);
                        break;
                    case Shape.TripleOctagon:
                        g.FillPolygon(fill, Octagon(box));
                        for (int i = 0; i < 3; i++) {
                            RectangleF ring = box;
                            ring.Inflate(-3f * i, -3f * i);
                            g.DrawPolygon(pen, Octagon(ring));
                        }
                        break;
                    default:
                        g.FillRectangle(fill, box);
                        g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
                        break;
                }
                g.DrawString(node.LabelText ?? "", Font, textBrush, textBox, format);
            }
        }

        private static PointF[] Octagon(RectangleF box) {
            float c = Math.Min(box.Width, box.Height) * 0.3f;
            return new[] {
                new PointF(box.Left + c, box.Top), new PointF(box.Right - c, box.Top), new PointF(box.Right, box.Top + c),
                new PointF(box.Right, box.Bottom - c), new PointF(box.Right - c, box.Bottom), new PointF(box.Left + c, box.Bottom),
                new PointF(box.Left, box.Bottom - c), new PointF(box.Left, box.Top + c)
            };
        }

        private void DrawEdge(Graphics g, Edge edge, Brush textBrush, StringFormat format) {
            if (!_bounds.TryGetValue(edge.SourceNode, out RectangleF from) || !_bounds.TryGetValue(edge.TargetNode, out RectangleF to)) {
                return;
            }
            using (var pen = new Pen(ToColor(edge.Attr.Color), (float)Math.Max(0.5, edge.Attr.LineWidth)))
            using (var arrowBrush = new SolidBrush(ToColor(edge.Attr.Color))) {
                if (edge.SourceNode == edge.TargetNode) {
                    float r = Math.Min(from.Width, from.Height) / 3;
                    g.DrawEllipse(pen, from.Right - r, from.Top - r, 2 * r, 2 * r);
                    return;
                }
                PointF start = Border(edge.SourceNode, from, Center(to));
                PointF end = Border(edge.TargetNode, to, Center(from));
                float dx = end.X - start.X, dy = end.Y - start.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                if (length < 1e-3f) {
                    return;
                }
                float ux = dx / length, uy = dy / length;
                var lineEnd = new PointF(end.X - ux * ArrowLength, end.Y - uy * ArrowLength);
                // Edges are drawn as straight segments between the two outlines, so they may cross
                // other nodes; MSAGL's layout routes edges as curves.
                g.DrawLine(pen, start, lineEnd);
                g.FillPolygon(arrowBrush, new[] {
                    end,
                    new PointF(lineEnd.X - uy * ArrowWidth, lineEnd.Y + ux * ArrowWidth),
                    new PointF(lineEnd.X + uy * ArrowWidth, lineEnd.Y - ux * ArrowWidth)
                });
                if (!string.IsNullOrEmpty(edge.LabelText)) {
                    var middle = new PointF((start.X + end.X) / 2 + 8, (start.Y + end.Y) / 2);
                    g.DrawString(edge.LabelText, Font, textBrush, middle, format);
                }
            }
        }

        private static PointF Center(RectangleF box) {
            return new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);
        }

        /// <summary>Where the line from the node's centre towards the point leaves the node's outline.</summary>
        private static PointF Border(Node node, RectangleF box, PointF towards) {
            PointF c = Center(box);
            float dx = towards.X - c.X, dy = towards.Y - c.Y;
            if (Math.Abs(dx) < 1e-6f && Math.Abs(dy) < 1e-6f) {
                return c;
            }
            float a = box.Width / 2, b = box.Height / 2;
            float t;
            if (node.Attr.Shape == Shape.Circle || node.Attr.Shape == Shape.Ellipse) {
                t = 1f / (float)Math.Sqrt(dx * dx / (a * a) + dy * dy / (b * b));
            } else {
                t = Math.Min(Math.Abs(dx) > 1e-6f ? a / Math.Abs(dx) : float.MaxValue, Math.Abs(dy) > 1e-6f ? b / Math.Abs(dy) : float.MaxValue);
            }
            return new PointF(c.X + dx * t, c.Y + dy * t);
        }

        private static DColor ToColor(MColor color) {
            return DColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        #endregion

        #region mouse

        /// <summary>
        /// Only nodes are hit-tested, so SelectedObject is a Node or null; MSAGL's viewer also
        /// reports edges and labels under the mouse.
        /// </summary>
        private Node NodeAt(Point point) {
            PointF p = ToGraph(point);
            foreach (KeyValuePair<Node, RectangleF> item in _bounds.Reverse()) {
                RectangleF box = item.Value;
                if (item.Key.Attr.Shape == Shape.Circle || item.Key.Attr.Shape == Shape.Ellipse) {
                    PointF c = Center(box);
                    float nx = (p.X - c.X) / (box.Width / 2), ny = (p.Y - c.Y) / (box.Height / 2);
                    if (nx * nx + ny * ny <= 1f) {
                        return item.Key;
                    }
                } else if (box.Contains(p)) {
                    return item.Key;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            _lastMouse = e.Location;
            SelectedObject = NodeAt(e.Location);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (PanButtonPressed && e.Button == MouseButtons.Left) {
                float scale = ViewScale;
                PointF center = ViewCenter;
                _center = new PointF(center.X - (e.X - _lastMouse.X) / scale, center.Y - (e.Y - _lastMouse.Y) / scale);
                Invalidate();
            } else {
                SelectedObject = NodeAt(e.Location);
            }
            _lastMouse = e.Location;
            base.OnMouseMove(e);
        }

        #endregion
    }
}
