/*
 * STAND-IN for the graph model of MSAGL (Microsoft.Msagl.Drawing), whose drawing and viewer packages
 * aren't served. Only the members lordaNor's WyGraphControl calls: a graph of labelled nodes and
 * edges with their drawing attributes. GViewer.cs lays it out and draws it.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Msagl.Drawing {
    public enum Shape {
        Box,
        Ellipse,
        Circle,
        House,
        TripleOctagon
    }

    /// <summary>Direction of the layers; the viewer lays out top to bottom.</summary>
    public enum LayerDirection {
        TB
    }

    public struct Color {
        public Color(byte r, byte g, byte b) : this(255, r, g, b) {
        }

        public Color(byte a, byte r, byte g, byte b) {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color LightGray => new Color(211, 211, 211);
        public static Color Red => new Color(255, 0, 0);
        public static Color OrangeRed => new Color(255, 69, 0);
        public static Color DarkOrange => new Color(255, 140, 0);
    }

    public class Label {
        public string Text { get; set; }
    }

    public class GraphAttr {
        public LayerDirection LayerDirection { get; set; } = LayerDirection.TB;
        /// <summary>Kept as set; the viewer puts each edge label at the middle of its edge.</summary>
        public bool OptimizeLabelPositions { get; set; }
    }

    public class NodeAttr {
        public Shape Shape { get; set; } = Shape.Box;
        public Color FillColor { get; set; } = Color.White;
        /// <summary>Colour of the outline.</summary>
        public Color Color { get; set; } = Color.Black;
        public double LineWidth { get; set; } = 1;
        /// <summary>Space between the label and the outline.</summary>
        public int LabelMargin { get; set; } = 1;
    }

    public class EdgeAttr {
        public Color Color { get; set; } = Color.Black;
        public double LineWidth { get; set; } = 1;
    }

    public class Node {
        internal readonly List<Edge> InEdges = new List<Edge>();
        internal readonly List<Edge> OutEdges = new List<Edge>();

        public Node(string id) {
            Id = id;
            Label = new Label { Text = id };
        }

        public string Id { get; }
        public Label Label { get; }
        public NodeAttr Attr { get; } = new NodeAttr();
        public object UserData { get; set; }

        public string LabelText {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        /// <summary>The edges into and out of the node.</summary>
        public IEnumerable<Edge> Edges {
            get {
                foreach (Edge e in InEdges) {
                    yield return e;
                }
                foreach (Edge e in OutEdges) {
                    if (e.TargetNode != this) {
                        yield return e;
                    }
                }
            }
        }

        public override string ToString() {
            return Id;
        }
    }

    public class Edge {
        internal Edge(Node source, Node target) {
            SourceNode = source;
            TargetNode = target;
        }

        public Node SourceNode { get; }
        public Node TargetNode { get; }
        public string Source => SourceNode.Id;
        public string Target => TargetNode.Id;
        public EdgeAttr Attr { get; } = new EdgeAttr();
        public Label Label { get; } = new Label();

        public string LabelText {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        public override string ToString() {
            return Source + " -> " + Target;
        }
    }

    public class Graph {
        private readonly List<Edge> _edges = new List<Edge>();

        public Label Label { get; } = new Label();
        public GraphAttr Attr { get; } = new GraphAttr();

        /// <summary>The nodes by id, in the order they were added.</summary>
        public Dictionary<string, Node> NodeMap { get; } = new Dictionary<string, Node>();

        public IEnumerable<Edge> Edges => _edges;

        /// <summary>The node with that id, made if it isn't there yet.</summary>
        public Node AddNode(string id) {
            if (!NodeMap.TryGetValue(id, out Node node)) {
                node = new Node(id);
                NodeMap.Add(id, node);
            }
            return node;
        }

        /// <summary>An edge from source to target; missing nodes are made.</summary>
        public Edge AddEdge(string source, string target) {
            Node sourceNode = AddNode(source);
            Node targetNode = AddNode(target);
            var edge = new Edge(sourceNode, targetNode);
            sourceNode.OutEdges.Add(edge);
            targetNode.InEdges.Add(edge);
            _edges.Add(edge);
            return edge;
        }
    }
}
