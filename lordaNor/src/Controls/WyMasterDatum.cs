/*
 * Draws a dial: a small centre circle, NumberOfSteps evenly spaced radial lines, an arc spanning
 * one sector, and labels for the sector angle and the step count. All sizes are fractions of half
 * the control's smaller side, and angles are measured clockwise from straight up.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Calsaria.Support.Extensions;

namespace lordaNor.Controls
{
    public partial class WyMasterDatum : Control
    {
        /// <summary>
        /// Recomputed on every access, so it follows resizes without any cached state.
        /// </summary>
        private PointF Center => new PointF(this.Width / 2f, this.Height / 2f);

        /// <summary>
        /// Shared by every instance and never disposed.
        /// </summary>
        private static readonly Brush Brush = new SolidBrush(Color.Black);
        private static readonly Pen Pen = new Pen(Brush);

        private const int DefaultNumberOfSteps = 4;
        private int _numberOfSteps = DefaultNumberOfSteps;

        private const SmoothingMode DefaultSmoothingMode = SmoothingMode.AntiAlias;
        private SmoothingMode _smoothingMode = DefaultSmoothingMode;

        const float Rel_CircleRadius = 0.1f;
        const float Rel_LineStart = 0.15f;
        const float Rel_LineStop = 0.85f;
        const float Rel_LineInfo = 0.75f;
        const float Rel_TextHeight = 0.075f;
        const float AngleOffset = 1f;

        [DefaultValue(DefaultNumberOfSteps)]
        public int NumberOfSteps
        {
            get { return _numberOfSteps; }
            set
            {
                // Values of 1 or less are ignored, which keeps the sector division in OnPaint away
                // from zero.
                if (value > 1)
                {
                    _numberOfSteps = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(DefaultSmoothingMode)]
        public SmoothingMode SmoothingMode
        {
            get { return _smoothingMode; }
            set
            {
                _smoothingMode = value;
                Invalidate();
            }
        }

        public WyMasterDatum()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Scales by half the smaller side: on a 200×100 control, Rel_LineStop 0.85 gives 100 ×
        /// 0.85 / 2 = 42.5 px.
        /// </summary>
        private float ToAbsolute(float relativeLength) => Math.Min(Width, Height) * relativeLength / 2f;
        private PointF FromPolar(double angle, float argument)
        {
            // The shift by a quarter turn makes angle 0 point up. Because screen y grows downward,
            // positive angles then turn clockwise.
            angle -= Math.PI/2;
            return new PointF(Center.X+argument * (float) Math.Cos(angle),
                              Center.Y+argument * (float) Math.Sin(angle));
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            float arcAngle;
            float lineAngle = 0f;
            pe.Graphics.SmoothingMode = this.SmoothingMode;

            // Draw circle in center
            pe.Graphics.DrawCircle(Pen, Center, ToAbsolute(Rel_CircleRadius));

            // With two steps, the lines go up and right and the sector is 90°, not 180°.
            if (_numberOfSteps == 2)
            {
                pe.Graphics.DrawLine(Pen, FromPolar(0, ToAbsolute(Rel_LineStart)), FromPolar(0, ToAbsolute(Rel_LineStop)));
                pe.Graphics.DrawLine(Pen, FromPolar(Math.PI/2, ToAbsolute(Rel_LineStart)), FromPolar(Math.PI/2, ToAbsolute(Rel_LineStop)));
                arcAngle = 90f;
                lineAngle = (float) (Math.PI/2);
            }
            else
            {
                for (int i = 0; i < this._numberOfSteps; i++)
                {
                    // For 4 steps, the lines point up, right, down and left. The loop leaves
                    // lineAngle at the last line (3π/2), where the step count is drawn.
                    lineAngle = (float) (2*Math.PI*i/this._numberOfSteps);
                    pe.Graphics.DrawLine(Pen, FromPolar(lineAngle, ToAbsolute(Rel_LineStart)), FromPolar(lineAngle, ToAbsolute(Rel_LineStop)));
                }
                arcAngle = 360f / _numberOfSteps;
            }

            // Draw arc
            pe.Graphics.DrawArc(Pen, Center, ToAbsolute(Rel_LineInfo), -89f, arcAngle - 2 * AngleOffset);
            // The font height is in pixels and scales with the control. The font is created and
            // disposed on each paint.
            using (var font = new Font(FontFamily.GenericSansSerif, ToAbsolute(Rel_TextHeight), GraphicsUnit.Pixel))
            {
                // The angle label sits at the top, between the arc radius (0.75) and the line ends
                // (0.85).
                pe.Graphics.DrawString($"Δ{arcAngle:0.0}°", font, Brush, FromPolar(0, ToAbsolute(0.825f)));

                // Placed just beyond the line ends (0.85), at the angle of the last line.
                pe.Graphics.DrawString($"{this._numberOfSteps}", font, Brush, FromPolar(lineAngle, ToAbsolute(0.925f)));
            }
        }
    }
}
