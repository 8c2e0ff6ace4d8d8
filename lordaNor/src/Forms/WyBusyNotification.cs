/*
 * The splash picture shown while a program starts or stops. It is the library's splash screen,
 * kept by one program and shown and hidden as often as the work needs it: its timeout and a click
 * no longer close it, only Hide does, and it stays in front of its owner instead of every window.
 * Hide and HideAsync may be called from any thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calsaria.Support.Forms;

namespace lordaNor.Forms
{
    internal class WyBusyNotification : SplashScreen
    {
        public WyBusyNotification()
            : base(Properties.Resources.lordaNorSplash, WyConst.ApplicationName, WyConst.ApplicationVersion, 0)
        {
            TopMost = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        public void Show(WyMainFormBase owner)
        {
            if (Visible) return;

            if (owner == null)
            {
                Show();
                return;
            }
            Owner = owner;
            base.Show(owner);
        }

        public new void Show()
        {
            if (Visible) return;
            base.Show();
        }

        /// <summary>
        /// Centers the notification over the given control, or over its owner when that is null,
        /// or on the screen when it has no owner either.
        /// </summary>
        public void CenterIn(Control control)
        {
            Rectangle area;
            if (control != null)
            {
                area = control.RectangleToScreen(control.ClientRectangle);
            }
            else if (Owner != null && Owner.Visible)
            {
                area = Owner.Bounds;
            }
            else
            {
                area = Screen.FromControl(this).WorkingArea;
            }

            Location = new Point(area.X + (area.Width - Width) / 2, area.Y + (area.Height - Height) / 2);
        }

        public new void Hide()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Hide));
                return;
            }
            base.Hide();
        }

        /// <summary>
        /// Hides the notification without waiting for the UI thread.
        /// </summary>
        public void HideAsync()
        {
            if (!IsHandleCreated) return;
            BeginInvoke(new MethodInvoker(base.Hide));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The splash timeout and a click ask to close; the owner closing or the application
            // ending still may.
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
