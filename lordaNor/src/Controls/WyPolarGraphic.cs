/*
 * Draws a fitted periodic curve around a flat oval that stands for one full yaw turn. Setting
 * FitLin turns the fit's first two coefficients into an amplitude and a phase, then repaints.
 * Painting happens only when FitLin and Angle are set and the fit reports valid values. Each yaw
 * maps to a point on the oval, from which a vertical stick scaled to the value rises. The control
 * draws 360 fitted sticks, one stick with a red dot per raw sample, a yaw arc up to the phase, and
 * two labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calsaria.Support;
using Calsaria.Support.Extensions;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;

using Math = System.Math;

namespace lordaNor.Controls
{
    internal class WyPolarGraphic : Control
    {
        /// <summary>
        /// Used only to format the amplitude label.
        /// </summary>
        private Angle _angleFormatter = new Angle(0.0, AngleUnit.Degree);

        private static readonly Brush BRUSH_INCLINATION = new SolidBrush(Color.Green);
        private static readonly Brush BRUSH_YAW = new SolidBrush(Color.OrangeRed);

        private static readonly Pen PEN_NORMAL = new Pen(Color.DarkGray, 0.0f);
        private static readonly Pen PEN_INCLINATION = new Pen(BRUSH_INCLINATION, 2f);
        private static readonly Pen PEN_YAW = new Pen(BRUSH_YAW, 2f);

        private static readonly StringFormat FORMAT_CENTER = new StringFormat { Alignment = StringAlignment.Center };

        private Fitlin _fitlin;
        private float _phase;
        private float _amplitude;

        public Fitlin FitLin
        {
            get { return this._fitlin; }
            set
            {
                this._fitlin = value;
               
                if (this._fitlin != null)
                {
                    // Amplitude is sqrt(A0²+A1²) and phase is atan2(A1, A0). For example, A0=0 and
                    // A1=-2 give amplitude 2 and phase -π/2, which the next line wraps to 3π/2.
                    this._amplitude = (float)Math.Sqrt(Math.Pow(this._fitlin.A[0], 2) + Math.Pow(this._fitlin.A[1], 2));
                    this._phase = (float)Math.Atan2(this._fitlin.A[1], this._fitlin.A[0]);
                    this._phase = this._phase < 0 ? (float)(2f * Math.PI) + this._phase : this._phase;
                }

                Invalidate();
            }
        }

        public Angle Angle
        {
            get { return _angleFormatter; }
            set
            {
                _angleFormatter = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.Clear(this.BackColor); 

            this.DrawToGraphic(e.Graphics, this.ClientRectangle);
        }

        /// <summary>
        /// Public so callers can render into any Graphics and rectangle. When there is nothing
        /// valid to show, it draws nothing.
        /// </summary>
        public void DrawToGraphic(Graphics g, RectangleF rect)
        {
            if (this._fitlin != null && this._angleFormatter != null &&
                _fitlin.AreValuesValid())
            {
                this._DrawToGraphic(g, rect);
            }
        }

        private void _DrawToGraphic(Graphics g, RectangleF rect)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Keeps the phase within [0, 2π) before it positions the markers and the arc.
            while (_phase < 0f)
                _phase += (float)(2f * Math.PI);
            while (_phase >= 2.0 * Math.PI)
                _phase -= (float)(2f * Math.PI);


            // Prepare drawing

            rect = new RectangleF(rect.X + 1f, rect.Y + 1f, rect.Width - 2f, rect.Height - 2f);
            float angle = (float)(_phase * 180 / Math.PI);
            var width = rect.Width - 1;
            float height = rect.Height - 1;
            // A sixth of the height is the stick length for full amplitude. The oval leaves that
            // much room above it and two text lines below it. For example, with height 119 and
            // textHeight 13, the offset is about 19.8 and the oval height is about 73.2.
            var verticalOffset = height / 6f;
            var textBrush = Brushes.Black;
            var textHeight = (int) Font.Height;

            RectangleF maxOval = new RectangleF(rect.X, rect.Y + verticalOffset, width, height - verticalOffset - (2 * textHeight));
            PointF centerOval = new PointF(maxOval.X + width / 2, maxOval.Y + maxOval.Height / 2);
            PointF ovalMarker = GetPositionOnOval(maxOval, _phase);
            PointF inclinationMarker = new PointF(ovalMarker.X, ovalMarker.Y + (_amplitude >= 0 ? -verticalOffset : verticalOffset));
            PointF inclinationLabeltPoint = new PointF(centerOval.X, maxOval.Bottom);
            PointF yawLabelPoint = new PointF(centerOval.X, maxOval.Bottom + textHeight);

            // Converts the phase into the angle at which its oval point actually appears, because
            // the oval stretches sine by width and cosine by height. Atan2 gives a result in
            // (-90°, 90°), which is then shifted. For a width of 200 and a height of 100, 45°
            // gives 63.4°, 100° gives -85° + 180 = 95°, and 280° gives 95° + 180 = 275°.
            float yawAngleToDraw = (float) (Math.Atan2(maxOval.Width * Math.Tan(_phase), maxOval.Height) * 180 / Math.PI);
            if (yawAngleToDraw < 0.0f)
                yawAngleToDraw += 180f;
            if (angle >= 180f)
                yawAngleToDraw += 180f;


            // Draw oval
            g.DrawEllipse(PEN_NORMAL, maxOval);
            g.DrawLine(PEN_NORMAL, centerOval.X - maxOval.Width / 2, centerOval.Y, centerOval.X + maxOval.Width / 2, centerOval.Y);
            g.DrawLine(PEN_NORMAL, centerOval.X, centerOval.Y - maxOval.Height / 2, centerOval.X, centerOval.Y + maxOval.Height / 2);
            
            g.DrawString("0°", Font, Brushes.DarkGray, new PointF(centerOval.X, maxOval.Top));
            g.DrawString("90°", Font, Brushes.DarkGray, new PointF(maxOval.Right - (g.MeasureString("90°", Font).Width), centerOval.Y - textHeight*1.1f));
            g.DrawString("180°", Font, Brushes.DarkGray, new PointF(centerOval.X, maxOval.Bottom - (textHeight*1.1f)));
            g.DrawString("270°", Font, Brushes.DarkGray, new PointF(maxOval.Left, centerOval.Y - textHeight * 1.1f));
            
            // Draws one light-blue stick per degree from the fitted curve, which traces the fit
            // around the oval.
            for (int i = 0; i < 360; i++)
            {
                float yaw = (float)(i * 1 * Math.PI / 180);
                PointF pos = DrawInclinationLine(g, Pens.LightBlue, maxOval, yaw, verticalOffset, _amplitude, (float)_fitlin.CalculatePoint(yaw));
            }
            
            // Raw samples are spread evenly over the full turn, with sample i at 2πi/n. For
            // example, with n=8, sample 2 lands at π/2, on the right edge under the "90°" label.
            for (int i = 0; i < _fitlin.RawValuesY.Length; i++)
            {
                PointF pos = DrawInclinationLine(g, PEN_NORMAL, maxOval, (float) (2 * Math.PI * i / _fitlin.RawValuesY.Length),
                    verticalOffset, _amplitude, (float) _fitlin.RawValuesY[i]);
                g.DrawEllipse(Pens.Red, pos.X - 2, pos.Y - 2, 4, 4);
            }
            
            // In GDI+, -90° is the top of the ellipse and the sweep is clockwise, which matches 0°
            // at the top in GetPositionOnOval.
            g.DrawArc(PEN_YAW, maxOval, -90f, yawAngleToDraw);

            // The stick at the phase is drawn with full amplitude, so it is exactly verticalOffset
            // tall.
            DrawInclinationLine(g, PEN_NORMAL, maxOval, _phase, verticalOffset, _amplitude, _amplitude);

            // Draw lines to indicate dimensions

            g.DrawLine(PEN_INCLINATION, centerOval, ovalMarker);
            g.DrawLine(PEN_INCLINATION, centerOval, inclinationMarker);


            // Draw text

            g.DrawString("α: " + Angle.ToString(_amplitude, true), Font, BRUSH_INCLINATION, inclinationLabeltPoint,
                FORMAT_CENTER);

            // The yaw label shows the phase in radians. The amplitude label uses the Angle
            // formatter.
            g.DrawString("ψ: " + Angle.ToString(_phase, AngleUnit.Radian), Font, BRUSH_YAW, yawLabelPoint,
                FORMAT_CENTER);
        }

        /// <summary>
        /// The stick height is maxHeight times inclination over |totalInclination|, and the stick
        /// grows upward for positive values. For example, maxHeight 20, total 4 and value -2 give
        /// -10, so the stick goes 10 px down. Returns the stick's tip.
        /// </summary>
        private static PointF DrawInclinationLine(Graphics g, Pen pen, RectangleF ovalBounds, float yaw, float maxHeight, float totalInclination, float inclination)
        {
            var inclinationHeight = (float)(maxHeight * inclination / Math.Abs(totalInclination));
            var p1 = GetPositionOnOval(ovalBounds, yaw);
            var p2 = new PointF(p1.X, p1.Y - inclinationHeight);
            g.DrawLine(pen, p1, p2);
            return p2;
        }

        /// <summary>
        /// Angle 0 is the top of the oval, and angles grow clockwise on screen because y points
        /// down. For example, π/2 gives the right edge at the centre's height.
        /// </summary>
        private static PointF GetPositionOnOval(RectangleF ovalBounds, float angle)
        {
            PointF ovalCenter = PointF.Add(ovalBounds.Location, new SizeF(ovalBounds.Width / 2, ovalBounds.Height / 2));
            SizeF polarCoord = new SizeF(
                (float)(ovalBounds.Width / 2 * Math.Sin(angle)),
                (float)(ovalBounds.Height / 2 * -Math.Cos(angle))
            );
            return PointF.Add(ovalCenter, polarCoord);
        }
    }
}
