/*
 * Adds circle and arc helpers to Graphics that take a center and radius and turn them into the
 * bounding box GDI+ expects. Example: center (50, 50) with radius 10 becomes the box at (40, 40)
 * sized 20×20.
 */
using System.ComponentModel;
using System.Drawing;
namespace Calsaria.Support.Extensions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
 public static class GraphicsExtensions
 {
     public static void DrawCircle(this Graphics g, Pen pen, float centerX, float centerY, float radius)
     {
         g.DrawEllipse(pen, centerX - radius, centerY - radius, radius + radius, radius + radius);
     }

     public static void DrawCircle(this Graphics g,Pen pen,PointF center, float radius)
     {
         g.DrawCircle(pen,center.X,center.Y,radius);
     }

     public static void FillCircle(this Graphics g, Brush brush, float centerX, float centerY, float radius)
     {
         g.FillEllipse(brush, centerX - radius, centerY - radius, radius + radius, radius + radius);
     }

     /// <summary>
     /// The angles go straight to Graphics.DrawArc, in degrees clockwise from the positive x-axis.
     /// </summary>
     public static void DrawArc(this Graphics g, Pen pen, PointF center, float radius, float startAngle, float sweepAngle)
     {
         g.DrawArc(pen, center.X-radius,center.Y-radius, 2*radius, 2*radius, startAngle, sweepAngle);
     }
 }
}
