/*
 * Shows a list of WyLineItem objects in a drop-down and previews the selected one in a
 * WyZedLinePreview. Setting LineItems refills the drop-down and selects the first entry, whose
 * SelectedIndexChanged handler hands that item to the preview. Edits in the preview raise
 * LineConfigurationChanged, which only sets the flag HasChanged reports; LineItems returns the
 * same sequence reference that was assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lordaNor.Forms.Chart;

namespace lordaNor.Forms.Editor.Editors
{
    /// <summary>
    /// The User Control for line renderer items
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    internal class WyLineItemsEditorControl : UserControl
    {
        private IEnumerable<WyLineItem> _lineItems;
        private ComboBox comboBox;
        private WyZedLinePreview preview;
        /// <summary>
        /// Set only by the preview's LineConfigurationChanged event; nothing in this class clears
        /// it again.
        /// </summary>
        private bool _hasChanged = false;
        private IContainer components = null;

        /// <summary>
        /// Gets the line items.
        /// </summary>
        /// <value>
        /// The line items.
        /// </value>
        public IEnumerable<WyLineItem> LineItems
        {
            get { return _lineItems; }
            set 
            {
                _lineItems = value;

                comboBox.SuspendLayout();

                comboBox.Items.Clear();
                // A null sequence throws here; WyLineItemsEditor.SetValue only assigns non-null
                // ones.
                foreach (var item in _lineItems)
                {
                    comboBox.Items.Add(item);
                }
                // An empty sequence leaves nothing selected, so the preview keeps the item it
                // showed before.
                if (comboBox.Items.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }

                comboBox.ResumeLayout();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has changed; otherwise, <c>false</c>.
        /// </value>
        public bool HasChanged
        {
            get { return _hasChanged; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WyLineItemsEditorControl"/> class.
        /// </summary>
        public WyLineItemsEditorControl()
        {
            InitializeComponent();
        }

        private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // An index of -1 (no selection) is ignored, leaving the preview's current item in
            // place.
            if (comboBox.SelectedIndex >= 0 && comboBox.SelectedIndex < comboBox.Items.Count)
            {
                var lineItem = comboBox.Items[comboBox.SelectedIndex] as WyLineItem;
                if (lineItem != null)
                {
                    preview.LineItem = lineItem;
                }
            }
        }

        private void preview_LineConfigurationChanged(object sender, System.EventArgs e)
        {
            _hasChanged = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.comboBox = new ComboBox();
            this.preview = new WyZedLinePreview();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.Dock = DockStyle.Top;
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new Point(3, 3);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new Size(179, 21);
            this.comboBox.TabIndex = 0;
            this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // preview
            // 
            this.preview.Dock = DockStyle.Fill;
            this.preview.EnableOnClickContextMenu = true;
            this.preview.LineItem = null;
            this.preview.Location = new Point(3, 24);
            this.preview.Name = "preview";
            this.preview.Size = new Size(179, 54);
            this.preview.TabIndex = 1;
            this.preview.LineConfigurationChanged += new System.EventHandler(this.preview_LineConfigurationChanged);
            // 
            // WyLineItemsEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.preview);
            this.Controls.Add(this.comboBox);
            this.Name = "WyLineItemsEditorControl";
            this.Padding = new Padding(3);
            this.Size = new Size(185, 81);
            this.ResumeLayout(false);
        }
    }
}
