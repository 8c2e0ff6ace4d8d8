/*
 * Colour picker in the manner of an office theme palette: a row of base colours over rows of
 * their lighter and darker shades, then a row of standard colours and a "More colours..." link.
 * Clicking a cell sets Color and raises ColorSelected. The link raises ShowCustomMoreColorWindow
 * when someone handles it, and otherwise opens ShowMoreColor, the system colour dialog.
 */
namespace Calsaria.Support.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ThemeColorPicker : UserControl
    {
        public delegate void colorSelected(object sender, ColorSelectedArg e);
        public delegate void moreColorWindowShow(object sender);

        public event colorSelected ColorSelected;
        public event moreColorWindowShow ShowCustomMoreColorWindow;

        private const int CellSize = 14;
        private const int CellGap = 4;
        private const int MarginSize = 6;
        private static readonly Color[] BaseColors =
        {
            Color.White, Color.Black, Color.FromArgb(238, 236, 225), Color.FromArgb(31, 73, 125), Color.FromArgb(79, 129, 189),
            Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70)
        };
        private static readonly Color[] StandardColors =
        {
            Color.FromArgb(192, 0, 0), Color.Red, Color.FromArgb(255, 192, 0), Color.Yellow, Color.FromArgb(146, 208, 80),
            Color.FromArgb(0, 176, 80), Color.FromArgb(0, 176, 240), Color.FromArgb(0, 112, 192), Color.FromArgb(0, 32, 96), Color.FromArgb(112, 48, 160)
        };
        /// <summary>
        /// Shade rows below the base colours: positive values lighten, negative ones darken.
        /// </summary>
        private static readonly double[] Shades = { 0.8, 0.6, 0.4, -0.25, -0.5 };

        private readonly LinkLabel _moreColors = new LinkLabel();
        private Color _color = Color.Black;

        public Color Color
        {
            get { return this._color; }
            set { this._color = value; this.Invalidate(); }
        }

        public ThemeColorPicker()
        {
            this.DoubleBuffered = true;
            this.BackColor = SystemColors.Window;
            this._moreColors.Text = "More colours...";
            this._moreColors.AutoSize = true;
            this._moreColors.Location = new Point(MarginSize, MarginSize + (Shades.Length + 2) * (CellSize + CellGap) + CellGap);
            this._moreColors.LinkClicked += (sender, e) => this.OnMoreColors();
            this.Controls.Add(this._moreColors);
            this.Size = new Size(2 * MarginSize + BaseColors.Length * (CellSize + CellGap) - CellGap, this._moreColors.Bottom + MarginSize);
        }

        /// <summary>
        /// Opens the system colour dialog on the current colour and selects what the user confirms.
        /// </summary>
        public void ShowMoreColor()
        {
            using (ColorDialog dialog = new ColorDialog { Color = this.Color, FullOpen = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    this.SelectColor(dialog.Color);
            }
        }

        private void OnMoreColors()
        {
            if (this.ShowCustomMoreColorWindow != null)
                this.ShowCustomMoreColorWindow(this);
            else
                this.ShowMoreColor();
        }

        private void SelectColor(Color color)
        {
            this.Color = color;
            this.ColorSelected?.Invoke(this, new ColorSelectedArg(color));
        }

        /// <summary>
        /// Colour of the cell in column and row; row 0 holds the base colours, the last row the
        /// standard colours.
        /// </summary>
        private static Color CellColor(int column, int row)
        {
            if (row == 0)
                return BaseColors[column];
            if (row == Shades.Length + 1)
                return StandardColors[column];
            double shade = Shades[row - 1];
            Color c = BaseColors[column];
            Func<int, int> apply = v => (int)Math.Round(shade > 0 ? v + (255 - v) * shade : v * (1 + shade));
            return Color.FromArgb(apply(c.R), apply(c.G), apply(c.B));
        }

        private static Rectangle CellBounds(int column, int row)
        {
            // The standard colours sit one gap below the theme block.
            int extra = row == Shades.Length + 1 ? CellGap : 0;
            return new Rectangle(MarginSize + column * (CellSize + CellGap), MarginSize + row * (CellSize + CellGap) + extra, CellSize, CellSize);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int row = 0; row < Shades.Length + 2; row++)
            {
                for (int column = 0; column < BaseColors.Length; column++)
                {
                    Rectangle bounds = CellBounds(column, row);
                    Color color = CellColor(column, row);
                    using (SolidBrush brush = new SolidBrush(color))
                        e.Graphics.FillRectangle(brush, bounds);
                    e.Graphics.DrawRectangle(color.ToArgb() == this._color.ToArgb() ? Pens.OrangeRed : Pens.Gray, bounds);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int row = 0; row < Shades.Length + 2; row++)
            {
                for (int column = 0; column < BaseColors.Length; column++)
                {
                    if (CellBounds(column, row).Contains(e.Location))
                    {
                        this.SelectColor(CellColor(column, row));
                        return;
                    }
                }
            }
        }
    }
}
