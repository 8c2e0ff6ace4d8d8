/*
 * A fixed 16×16 toggle that paints a plus sign while collapsed and a minus sign while expanded. A
 * click flips the state, raises ButtonClickedEvent and repaints. Setting IsExpanded from code only
 * repaints and raises no event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Controls
{
    public partial class WyPlusMinusButton : UserControl
    {
        /// <summary>
        /// False means collapsed, which adds the vertical stroke so the glyph reads as a plus.
        /// </summary>
        bool _isExpanded = false;

        static readonly Brush _backgroundBrush = Brushes.White;
        static readonly Brush _foregroundBrush = Brushes.Black;
        static readonly Pen _foregroundPen = new Pen(_foregroundBrush, 2);
        static readonly Pen _borderPen = new Pen(Color.Black, 1);

        static readonly Rectangle _rectangle = new Rectangle(0, 0, 16, 16);
        /// <summary>
        /// Strokes run 2 px in from each edge of the 16 px box, and 8 is its middle row and column.
        /// </summary>
        const int _lineFrom = 2, _lineTo = 14, _lineCenter = 8;

        /// <summary>
        /// The event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        [Browsable(true)]
        [Category("Plus Minus Button")]
        public event EventHandler ButtonClickedEvent = delegate { };

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                this.Invalidate();
            }
        }

        public WyPlusMinusButton()
        {
            this.InitializeComponent();

            this.AutoSize = true;
            this.Size = new Size(_rectangle.Width, _rectangle.Height);
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// Any resize is undone, which pins the control at 16×16.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Size = new Size(_rectangle.Width, _rectangle.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            g.FillRectangle(_backgroundBrush, _rectangle);
            g.DrawLine(_foregroundPen, _lineFrom, _lineCenter, _lineTo, _lineCenter);
            if (!_isExpanded)
            {
                g.DrawLine(_foregroundPen, _lineCenter, _lineFrom, _lineCenter, _lineTo);
            }
            g.DrawRectangle(_borderPen, _rectangle);
        }

        protected override void OnClick(EventArgs e)
        {
            // The state flips before the event, so handlers read the new IsExpanded. They receive
            // null as the event arguments.
            _isExpanded = !_isExpanded;

            this.TriggerButtonClickEvent();

            this.Invalidate();
            base.OnClick(e);
        }

        private void TriggerButtonClickEvent()
        {
            this.ButtonClickedEvent(this, null);
        }
    }
}
