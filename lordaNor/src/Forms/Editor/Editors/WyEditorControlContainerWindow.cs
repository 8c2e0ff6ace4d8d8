using System;
using System.Windows.Forms;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The container window for a custom editor.
    /// </summary>
    internal partial class WyEditorControlContainerWindow : WyFormBase
    {
        private Control _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="WyEditorControlContainerWindow"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public WyEditorControlContainerWindow(Control control)
        {
            _control = control;

            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _control.Dock = DockStyle.Fill;
            this.Controls.Add(_control);
            this.ClientSize = new System.Drawing.Size(320, 240);
        }
    }
}
