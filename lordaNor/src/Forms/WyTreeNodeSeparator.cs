using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Forms
{
    /// <summary>
    /// separator node that draws a simple line filling the width of the treeview
    /// </summary>
    internal class WyTreeNodeSeparator : TreeNode
    {
        private static readonly Pen _penWhite = new Pen(Color.White);
        private static readonly Pen _penLightGray = new Pen(Color.LightGray);

        /// <summary>
        /// draws the separator
        /// </summary>
        /// <param name="e">draw information</param>
        public static void Draw(DrawTreeNodeEventArgs e)
        {
            int y = e.Bounds.Top + e.Bounds.Height / 2;

            e.Graphics.DrawLine(_penWhite, 12, y, e.Bounds.Right, y);
            e.Graphics.DrawLine(_penLightGray, e.Bounds.Right, y, e.Bounds.Right + 128, y);
            e.DrawDefault = false;
        }
    }
}
