using System.Drawing;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor
{
    /// <summary>
    /// makes mouse cursors from the application's pictures
    /// </summary>
    internal static class CursorLoader
    {
        public static Cursor LoadCustomCursor(Bitmap bitmap)
        {
            return new Cursor(bitmap.GetHicon());
        }
    }
}
