/*
 * A context menu that edits a WyLineItem's colour, symbol, line style and line width in place.
 * Each time it opens it rebuilds the submenus: a reused colour picker, plus one preview control
 * for each available symbol, dash style and width. Clicking an entry writes that value to the line
 * item, sets HasChanged and closes the menu. The Enable flags, read at each opening, decide which
 * submenus appear. Callers read HasChanged to learn whether the line item was altered.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Calsaria.Support.Controls;
using ZedGraph;

namespace lordaNor.Forms.Chart
{
    internal partial class WyEditLineConfigurationContextMenuStrip : ContextMenuStrip
    {
        [Browsable(true)]
        [DefaultValue(true)]
        public bool EnableColourSelection { get; set; }

        [Browsable(true)]
        [DefaultValue(true)]
        public bool EnableSymbolSelection { get; set; }

        [Browsable(true)]
        [DefaultValue(true)]
        public bool EnableLineStyleSelection { get; set; }

        [Browsable(true)]
        [DefaultValue(true)]
        public bool EnableLineWidthSelection { get; set; }

        /// <summary>
        /// Handlers write changes straight into this object.
        /// </summary>
        private readonly WyLineItem _lineItem;

        /// <summary>
        /// Created once per menu and reused across openings.
        /// </summary>
        private readonly ThemeColorPickerToolStripItem _colorPicker;

        /// <summary>
        /// Set only by the handlers and never reset here, so it stays true for the menu's lifetime
        /// once a change is made.
        /// </summary>
        private bool _hasChanged = false;
        [Browsable(false)]
        public bool HasChanged => this._hasChanged;

        /// <summary>
        /// Auto-properties start as false, so this sets them to match their DefaultValue(true).
        /// </summary>
        private WyEditLineConfigurationContextMenuStrip()
        {
            this.EnableColourSelection = true;
            this.EnableSymbolSelection = true;
            this.EnableLineStyleSelection = true;
            this.EnableLineWidthSelection = true;
        }

        public WyEditLineConfigurationContextMenuStrip(WyLineItem lineItem) : this()
        {
            this._lineItem = lineItem;

            this._colorPicker = new ThemeColorPickerToolStripItem();

            this.InitializeComponent();
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);

            // The picker is synced to the line's current colour on each opening.
            this._colorPicker.Color = this._lineItem.Color;
            // Removing the handler before adding it leaves exactly one subscription, however often
            // the menu opens.
            this._colorPicker.ColorSelected -= this.ColorChangedEventHandler;
            this._colorPicker.ColorSelected += this.ColorChangedEventHandler;
            // The picker is only cleared, not disposed, because it is reused on the next opening.
            this.selectColour.DropDownItems.Clear();
            this.selectColour.DropDownItems.Add(this._colorPicker);


            // Earlier previews are disposed before rebuilding, so hosts don't pile up and each
            // preview reflects the current line item.
            ClearAndDisposeItems(this.selectSymbol.DropDownItems);
            foreach (SymbolType symbolType in WyLineItem.AvailableSymbolTypes)
            {
                WyZedLinePreview symbolPreview = new WyZedLinePreview(symbolType)
                {
                    LineItem = this._lineItem
                };
                symbolPreview.Click += this.SymbolChangedEventHandler;
                this.selectSymbol.DropDownItems.Add(new ToolStripControlHost(symbolPreview));
            }

            ClearAndDisposeItems(this.selectLineStyle.DropDownItems);
            foreach (DashStyle lineStyle in WyLineItem.AvailableLineStyles)
            {
                WyZedLinePreview lineStylePreview = new WyZedLinePreview(lineStyle)
                {
                    LineItem = _lineItem
                };
                lineStylePreview.Click += this.LineStyleChangedEventHandler;
                this.selectLineStyle.DropDownItems.Add(new ToolStripControlHost(lineStylePreview));
            }

            ClearAndDisposeItems(this.selectLineWidth.DropDownItems);
            foreach (float lineWidth in WyLineItem.AvailableLineWidths)
            {
                WyZedLinePreview lineWidthPreview = new WyZedLinePreview(lineWidth)
                {
                    LineItem = _lineItem
                };
                lineWidthPreview.Click += this.LineWidthChangedEventHandler;
                this.selectLineWidth.DropDownItems.Add(new ToolStripControlHost(lineWidthPreview));
            }

            // Visibility is applied on every opening, so changes to the Enable flags take effect
            // the next time the menu opens.
            this.selectColour.Visible = this.EnableColourSelection;
            this.selectSymbol.Visible = this.EnableSymbolSelection;
            this.selectLineStyle.Visible = this.EnableLineStyleSelection;
            this.selectLineWidth.Visible = this.EnableLineWidthSelection;
        }

        /// <summary>
        /// The items are copied out before Clear, so each one is disposed only after it has left
        /// the collection.
        /// </summary>
        private static void ClearAndDisposeItems(ToolStripItemCollection items)
        {
            ToolStripItem[] oldItems = new ToolStripItem[items.Count];
            items.CopyTo(oldItems, 0);
            items.Clear();
            foreach (ToolStripItem item in oldItems)
            {
                item.Dispose();
            }
        }

        private void ColorChangedEventHandler(object sender, ColorSelectedArg e)
        {
            this._lineItem.Color = this._colorPicker.Color;
            this._hasChanged = true;
            this.Close();
        }

        private void SymbolChangedEventHandler(object sender, System.EventArgs e)
        {
            if (sender is WyZedLinePreview zedLinePreview)
            {
                this._lineItem.Symbol.Type = zedLinePreview.SymbolType;
                this._hasChanged = true;
                this.Close();
            }
        }

        private void LineStyleChangedEventHandler(object sender, System.EventArgs e)
        {
            if (sender is WyZedLinePreview zedLinePreview)
            {
                this._lineItem.Line.Style = zedLinePreview.DashStyle;
                this._hasChanged = true;
                this.Close();
            }
        }

        private void LineWidthChangedEventHandler(object sender, System.EventArgs e)
        {
            if (sender is WyZedLinePreview zedLinePreview)
            {
                this._lineItem.Line.Width = zedLinePreview.LineWidth;
                // The symbol border gets the same width, so the markers match the line thickness.
                this._lineItem.Symbol.Border.Width = zedLinePreview.LineWidth;
                this._hasChanged = true;
                this.Close();
            }
        }
    }
}
