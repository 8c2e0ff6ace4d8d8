/*
 * Hosts a UnitTextBox in tool strips, menus and context menus. The hosted box fills the item, and
 * its settings appear as grid properties that forward straight to it. Its ValueChanged is raised
 * again with the item as sender. The class is abstract, so a subclass supplies the UnitTextBox to
 * the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Calsaria.Support.Units;

namespace Calsaria.Support.Controls
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.MenuStrip | ToolStripItemDesignerAvailability.ContextMenuStrip)]
    public abstract class UnitTextBox_ToolStripItem : ToolStripControlHost
    {
        const string Category = "Unit Tool Strip Item";

        /// <summary>
        /// Every property below reads and writes this control directly, so the item keeps no value
        /// of its own.
        /// </summary>
        [Browsable(true)]
        [Category(Category)]
        public UnitTextBox UnitTextBox { get { return Control as UnitTextBox; } }

        [Browsable(true)]
        [Category(Category)]
        [System.ComponentModel.DefaultValue(true)]
        public Boolean AllowKbdUpDown
        {
            get { return UnitTextBox.AllowKbdUpDown; }
            set { UnitTextBox.AllowKbdUpDown = value; }
        }

        [Browsable(true)]
        [Category(Category)]
        [System.ComponentModel.DefaultValue(true)]
        public Boolean AllowMouseWheelUpDown
        {
            // The names differ here: the item's AllowMouseWheelUpDown maps to the box's
            // AllowMouseWheelScroll.
            get { return UnitTextBox.AllowMouseWheelScroll; }
            set { UnitTextBox.AllowMouseWheelScroll = value; }
        }

        [Browsable(true)]
        [Category(Category)]
        [System.ComponentModel.DefaultValue(0)]
        public String Value
        {
            get { return UnitTextBox.Value; }
            set { UnitTextBox.Value = value; }
        }

        [Browsable(true)]
        [Category(Category)]
        public Double MinimumValue
        {
            get { return UnitTextBox.MinimumValue; }
            set { UnitTextBox.MinimumValue = value; }
        }

        [Browsable(true)]
        [Category(Category)]
        public Double MaximumValue
        {
            get { return UnitTextBox.MaximumValue; }
            set { UnitTextBox.MaximumValue = value; }
        }

        public UnitTextBox_ToolStripItem(UnitTextBox unitTextBox)
            : base(unitTextBox)
        {
            // Three pixels on the left and right keep the box off the item's edges.
            Padding = new Padding(3, 0, 3, 0); // Left, Top, Right, Bottom

            // Docking to Fill makes the box cover the host item's area.
            UnitTextBox.Dock = DockStyle.Fill;
            UnitTextBox.AutoSize = true;

            // This link stays for the item's lifetime, so each change of the box's value reaches
            // the item's own ValueChanged.
            UnitTextBox.ValueChanged += ValueChangedEventHandler;

            // Runs once at construction; the public method below lets callers repeat it, and both
            // calls go to the box's own ForceUnitToText.
            ForceUnitToText();
        }

        public void ForceUnitToText()
        {
            UnitTextBox.ForceUnitToText();
        }

        private void ValueChangedEventHandler(object sender, EventArgs e)
        {
            RaiseValueChangedEvent();
        }

        /// <summary>
        /// Starting with an empty delegate keeps the event non-null, so raising it works with no
        /// subscribers.
        /// </summary>
        public event EventHandler ValueChanged = delegate { };

        private void RaiseValueChangedEvent()
        {
            // The sender is the item, not the text box.
            if (ValueChanged != null) { ValueChanged(this, EventArgs.Empty); }
        }

        private void CheckedChangedEventHandler(object sender, EventArgs e)
        {
            RaiseCheckedChangedEvent();
        }

        public event EventHandler CheckedChanged = delegate { };
        
        private void RaiseCheckedChangedEvent()
        {
            if (CheckedChanged != null) { CheckedChanged(this, EventArgs.Empty); }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Mono's renderer, unlike .NET's, throws on an item without an image.
            if (Image == null) return;
            // The box is a fixed 16 by 16 pixels, placed 5 pixels from the left and 3 from the
            // top, whatever the item's size.
            Rectangle rect = new Rectangle(5, 3, 16, 16);
            // Owner is the strip that holds the item, and its renderer draws the image into rect.
            Owner.Renderer.DrawItemImage(new ToolStripItemImageRenderEventArgs(e.Graphics, this, Image, rect));
        }
    }
}
