/*
 * Draws a small fixed zigzag line with a symbol at each vertex as a preview of how a WyLineItem
 * looks, and each non-default constructor forces one attribute (symbol type, color, dash style or
 * width) to replace the item's own. OnPaint merges the item's settings with that override and
 * hands them to the static Draw, which other code can call directly with an offset. Setting
 * LineItem repaints. When EnableOnClickContextMenu is true, a click opens a menu that edits the
 * line item, and if the menu reports a change on closing, the control raises
 * LineConfigurationChanged and repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZedGraph;
using lordaNor.Controls;

namespace lordaNor.Forms.Chart
{
    class WyZedLinePreview : UserControl
    {
        private const string CategoryName = "Line Preview";
        
        public const int DefaultWidth = 64;
        public const int DefaultHeight = 32;

        private WyLineItem _lineItem;

        /// <summary>
        /// Each override stays null unless its constructor sets it, and null means the line item's
        /// own value is used.
        /// </summary>
        private Nullable<SymbolType> _forceSymbolType = null;
        private Nullable<Color> _forceColor = null;
        private Nullable<DashStyle> _forceDashStyle = null;
        /// <summary>
        /// NaN stands in for "not set" because the width is a plain float, so any other value, zero
        /// included, overrides the line's width.
        /// </summary>
        private float _forceLineWidth = float.NaN;

        [Category(CategoryName)]
        public WyLineItem LineItem {
            get {
                return _lineItem;
            }
            set {
                _lineItem = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When no override is set these properties read from _lineItem, so they need LineItem
        /// assigned first.
        /// </summary>
        public SymbolType SymbolType
        {
            get
            {
                return _forceSymbolType.HasValue ? _forceSymbolType.Value : _lineItem.Symbol.Type;
            }
        }

        public DashStyle DashStyle
        {
            get
            {
                return _forceDashStyle.HasValue ? _forceDashStyle.Value : ((LineBase)_lineItem.Line).Style;
            }
        }

        public float LineWidth
        {
            get
            {
                return float.IsNaN(_forceLineWidth) ? ((LineBase)_lineItem.Line).Width : _forceLineWidth;
            }
        }

        private bool _enableOnClickContextMenu = false;

        [Category(CategoryName)]
        [DefaultValue(false)]
        public bool EnableOnClickContextMenu {
            get {
                return _enableOnClickContextMenu;
            }
            set {
                _enableOnClickContextMenu = value;
            }
        }

        /// <summary>
        /// Starting with an empty delegate lets the event be raised without a null check.
        /// </summary>
        [Category(CategoryName)]
        public event EventHandler LineConfigurationChanged = delegate { };
        
        #region Begin Initialization

        private System.ComponentModel.IContainer components = null;

        public WyZedLinePreview()
        {
            InitializeComponent();
            Click += new EventHandler(WyZedLinePreview_Click);
        }

        public WyZedLinePreview(SymbolType symbolType)
            : this()
        {
            _forceSymbolType = symbolType;
        }

        public WyZedLinePreview(Color color)
            : this()
        {
            _forceColor = color;
        }

        public WyZedLinePreview(DashStyle dashStyle)
            : this()
        {
            _forceDashStyle = dashStyle;
        }

        public WyZedLinePreview(float lineWidth)
            : this()
        {
            _forceLineWidth = lineWidth;
        }
        #endregion

        /// <summary>
        /// The size is fixed at 64x32 whatever is proposed, matching the hard-coded point
        /// coordinates used by Draw.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(DefaultWidth, DefaultHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!DesignMode && _lineItem != null)
            {
                // The symbol is cloned so forcing its type changes only the preview, not the line
                // item's own symbol.
                Symbol symbol = _lineItem.Symbol.Clone();
                if (_forceSymbolType.HasValue) symbol.Type = _forceSymbolType.Value;

                Color color = _lineItem.Color;
                if(_forceColor.HasValue) color = _forceColor.Value;

                DashStyle dashStyle = ((LineBase)_lineItem.Line).Style;
                if(_forceDashStyle.HasValue) dashStyle = _forceDashStyle.Value;

                float lineWidth = ((LineBase)_lineItem.Line).Width;
                if (!float.IsNaN(_forceLineWidth)) lineWidth = _forceLineWidth;

                Draw(e.Graphics, color, symbol, dashStyle, lineWidth, null);
            }
            else
            {
                // In the designer or with no line item, a black solid line with black circles is
                // drawn as a placeholder.
                Draw(e.Graphics, Color.Black, new Symbol(SymbolType.Circle, Color.Black), DashStyle.Solid , 1, null);
            }
        }

        public static void Draw(Graphics g, Color color, Symbol symbol, DashStyle dashStyle, float lineWidth, Size? offset)
        {
            // A null Graphics draws nothing.
            if (g == null) return;
            
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // The points lie within x 5..59 and y 5..27, inside the default 64x32 area.
            PointF[] points = new PointF[]{
                    new PointF(  5, 15),
                    new PointF( 17, 27),
                    new PointF( 33, 16),
                    new PointF( 49,  5),
                    new PointF( 59, 15)
                };

            if (offset.HasValue)
            {
                for(int i = 0; i < points.Length; i++)
                {
                    // For example, an offset of (10, 0) moves the first point from (5, 15) to (15,
                    // 15).
                    points[i] = PointF.Add(points[i], offset.Value);
                }
            }

            using (Pen pen = new Pen(color) { 
                    Width = lineWidth, 
                    DashStyle = dashStyle 
                })
            {
            g.DrawLines(pen, points);
            
            foreach (PointF p in points)
            {
                // Each vertex gets a fresh symbol path moved to that vertex and drawn with the
                // line's pen, so symbols share its color, width and dash style.
                using (GraphicsPath path = symbol.MakePath(g, 1.0f))
                using (Matrix matrix = new Matrix())
                {
                matrix.Translate(p.X, p.Y);
                path.Transform(matrix);
                g.DrawPath(pen, path);
                }
            }
            }
        }

        void WyZedLinePreview_Click(object sender, EventArgs e)
        {
            if (EnableOnClickContextMenu)
            {
                // The menu receives the current line item and edits it directly.
                WyEditLineConfigurationContextMenuStrip contextMenu = new WyEditLineConfigurationContextMenuStrip(_lineItem);
                contextMenu.Closed += new ToolStripDropDownClosedEventHandler(contextMenu_Closed);
                contextMenu.Show(Control.MousePosition);
            }
        }

        void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            WyEditLineConfigurationContextMenuStrip contextMenu = sender as WyEditLineConfigurationContextMenuStrip;
            // Dispose is queued rather than called here, so the menu is still usable while its
            // Closed event is handled and HasChanged can still be read below.
            BeginInvoke(new MethodInvoker(contextMenu.Dispose));
            // Without a change, no event is raised and no repaint is requested.
            if (!contextMenu.HasChanged) return;

            LineConfigurationChanged(this, EventArgs.Empty);
            Invalidate();
        }
        
        #region End Initialization

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WyZedLinePreview
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.White;
            this.Name = "WyZedLinePreview";
            this.Size = new Size(DefaultWidth, DefaultHeight);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
