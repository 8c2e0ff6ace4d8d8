/*
 * Shows one dynamic element as a single table row, with its icon in the first cell and its text in
 * the second. The second cell holds either a check box or a plain label. Both are created up front
 * with the same text, and FillLayout rebuilds the row whenever Checkable changes. Once placed in a
 * parent, the control takes the parent's width and the icon's height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Resources;

namespace lordaNor.Controls
{
    internal class WyDynamElementControl : TableLayoutPanel
    {
        private readonly IWyDynamElement _element;
        private readonly CheckBox _checkBox;
        private readonly PictureBox _pictureBox;
        private readonly Label _label;
        private bool _checkable;

        public WyDynamElementControl(IWyDynamElement element, bool checkable)
            : base()
        {
            _checkBox = new CheckBox();
            _pictureBox = new PictureBox();
            _label = new Label();
            _checkable = false;
            _element = element;
            _checkable = checkable;
            ColumnCount = 2;
            RowCount = 1;
            _pictureBox.Image = ResourcesHelper.GetElementIcon(element);
            _pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            // The 22 pixel box size also becomes the row height once the control gets a parent, as
            // set in OnParentChanged.
            _pictureBox.Size = new Size(22, 22);
            _pictureBox.Padding = new Padding(3);
            _checkBox.Text = element.ToString();
            _checkBox.AutoSize = true;
            _label.Text = element.ToString();
            _label.AutoSize = true;

            FillLayout();
        }

        public IWyDynamElement Element
        {
            get { return _element; }
        }

        public bool Checkable
        {
            get { return _checkable; }
            set
            {
                _checkable = value;
                IsCheckableChanged();
            }
        }

        public bool Checked
        {
            // Reads and writes the check box even while it is hidden, so the checked state
            // survives switching Checkable off and back on.
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        private void FillLayout()
        {
            Controls.Clear();
            Controls.Add(_pictureBox, 0, 0);
            // The cast gives both branches one common type. The control that is not chosen stays
            // out of the Controls collection entirely.
            Controls.Add((_checkable ? (Control)_checkBox : _label), 1, 0);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                Width = Parent.Width;
                Height = _pictureBox.Height;
            }
        }

        private void IsCheckableChanged()
        {
            _checkBox.Visible = _checkable;
            FillLayout();
        }
    }
}
