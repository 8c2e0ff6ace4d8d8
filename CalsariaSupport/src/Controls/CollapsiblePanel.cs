/*
 * Panel with a clickable header, made of an arrow icon and a title, above a content panel;
 * clicking either the title or the icon toggles Collapsed. Collapsing removes the content panel
 * and shrinks the control to the header, remembering the previous height. Expanding puts the panel
 * back and restores that height. Body controls go into ContentArea, which the designer serializes
 * as content, so its children are saved with the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Calsaria.Support.Properties;

namespace Calsaria.Support.Controls
{
    using Resources = Calsaria.Support.Properties.Resources;

    [Designer(typeof(CollapsiblePanelDesigner))]
    public partial class CollapsiblePanel : UserControl
    {
        public CollapsiblePanel()
        {
            InitializeComponent();
        }

        #region Public Properties

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        public string Title
        {
            get
            {
                return this.title.Text;
            }
            set
            {
                this.title.Text = value;
            }
        }

        private bool _collapsed;
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                if (_collapsed != value)
                {
                    _collapsed = value;
                    if (_collapsed)
                    {
                        // Keeps the height from before collapsing so that expanding returns to it.
                        _originalHeight = this.Height;
                        Controls.Remove(ContentArea);
                        // Example: a 22-pixel header with a margin of 3 at top and bottom gives a
                        // collapsed height of 28.
                        this.Height = this.header.Height + this.Margin.Vertical;
                    }
                    else
                    {
                        Controls.Add(ContentArea);
                        // Windows Forms docks children from the highest index down, so placing the
                        // Fill-docked content at index 0 lets it take only the space left below
                        // the Top-docked header.
                        Controls.SetChildIndex(content, 0);
                        this.Height = _originalHeight;
                    }
                }
                // Runs on every set, even when the value did not change, so the arrow always
                // matches the current state.
                this.icon.Image = _collapsed ? Resources.arrows_down : Resources.arrows_up;
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        public Color HeaderBackColor
        {
            get { return this.header.BackColor; }
            set { this.header.BackColor = value; }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(TableLayoutPanelCellBorderStyle.None)]
        public TableLayoutPanelCellBorderStyle HeaderCellBorderStyle
        {
            get
            {
                return this.header.CellBorderStyle;
            }
            set
            {
                this.header.CellBorderStyle = value;
            }
        }

        public override Size MinimumSize
        {
            get
            {
                // Keeps the height at least the header plus the vertical padding, so the header is
                // never cut off.
                return new Size(base.MinimumSize.Width, Math.Max(base.MinimumSize.Height, this.header.Height + this.Padding.Vertical));
            }
            set
            {
                base.MinimumSize = value;
            }
        }

        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
                // The content panel takes the same AutoSize setting, so both grow and shrink
                // together.
                this.content.AutoSize = value;
            }
        }

        [Category("Layout")]
        [Browsable(true)]
        public AutoSizeMode AutoSizeModeContentPanel
        {
            get
            {
                return this.content.AutoSizeMode;
            }
            set
            {
                this.content.AutoSizeMode = value;
            }
        }

        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel ContentArea
        {
            get { return this.content; }
        }
        #endregion

        #region Event Handlers

        private void header_Click(object sender, EventArgs e)
        {
            this.Collapsed = !this.Collapsed;
        }

        #endregion
    }
}
