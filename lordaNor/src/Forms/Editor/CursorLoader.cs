using System.Drawing;
using System.IO;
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
            // through an icon stream, which Windows and Mono both read as a cursor
            using (var icon = Icon.FromHandle(bitmap.GetHicon()))
            {
                var stream = new MemoryStream();
                icon.Save(stream);
                stream.Position = 0;
                return new Cursor(stream);
            }
        }
    }
}
