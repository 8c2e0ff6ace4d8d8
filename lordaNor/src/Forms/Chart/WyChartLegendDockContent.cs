/*
 * Builds a dockable legend window for a WyZedGraphControl with one WyLineItemLegendEntry per chart
 * line. Whenever the chart raises LineItemOrderChanged, the window discards and rebuilds every
 * entry, moving to the UI thread if needed. It links each line to its new entry through
 * LineItemLegendEntry, so code that holds the line can reach its entry. Each entry has a line
 * preview whose changes repaint the chart, a check box for visibility, a label for the mean over
 * the visible range, and up and down buttons that pass the line's input element to the chart's
 * move methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calsaria.Support.Units;
using lordaNor.Elements.InputElements;
using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// Legend of a chart: one entry per line with its look (click to change it), visibility, order
    /// and the mean value of the visible range.
    /// </summary>
    internal class WyChartLegendDockContent : DockContent
    {
        private readonly WyZedGraphControl _zedGraph;
        private readonly FlowLayoutPanel _entriesPanel;

        public WyChartLegendDockContent(WyZedGraphControl zedGraph)
        {
            _zedGraph = zedGraph;

            Text = "Legend";
            // The window can only be docked at the left or right, or floated.
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Float;
            // Closing hides the window instead of disposing it, so it can be shown again with its
            // event subscription still in place.
            HideOnClose = true;

            _entriesPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                BackColor = Color.White,
            };
            Controls.Add(_entriesPanel);

            // The window subscribes before the first fill, so an order change during construction
            // still triggers a rebuild.
            _zedGraph.LineItemOrderChanged += ZedGraph_LineItemOrderChanged;
            RefreshEntries();
        }

        private void ZedGraph_LineItemOrderChanged(object sender, EventArgs e)
        {
            // The event may be raised off the UI thread; BeginInvoke queues the rebuild without
            // blocking the thread that raised it.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)RefreshEntries);
            }
            else
            {
                RefreshEntries();
            }
        }

        private void RefreshEntries()
        {
            // Layout is suspended so the panel arranges itself once after all entries are added,
            // not once per entry.
            _entriesPanel.SuspendLayout();
            foreach (Control control in _entriesPanel.Controls)
            {
                var entry = control as WyLineItemLegendEntry;
                // Only links that still point at the entry being removed are cleared, so a line
                // already linked to a different entry keeps that link.
                if (entry != null && entry.LineItem.LineItemLegendEntry == entry)
                {
                    entry.LineItem.LineItemLegendEntry = null;
                }
            }
            _entriesPanel.Controls.Clear();

            // Entries are added in the order of _zedGraph.LineItems, so the legend follows the
            // chart's current line order.
            foreach (WyLineItem lineItem in _zedGraph.LineItems)
            {
                var entry = new WyLineItemLegendEntry(_zedGraph, lineItem);
                lineItem.LineItemLegendEntry = entry;
                _entriesPanel.Controls.Add(entry);
            }
            _entriesPanel.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops the chart from keeping this window alive and calling
                // RefreshEntries on a disposed panel.
                _zedGraph.LineItemOrderChanged -= ZedGraph_LineItemOrderChanged;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Entry of one line in the chart legend.
    /// </summary>
    internal class WyLineItemLegendEntry : UserControl
    {
        private readonly WyZedGraphControl _zedGraph;
        private readonly CheckBox _visible;
        private readonly Label _averageValue;

        public WyLineItem LineItem { get; private set; }

        public WyLineItemLegendEntry(WyZedGraphControl zedGraph, WyLineItem lineItem)
        {
            _zedGraph = zedGraph;
            LineItem = lineItem;

            // Column 0 holds the preview across both rows, column 1 holds the name check box above
            // the mean label, and column 2 holds the up button above the down button.
            var layout = new TableLayoutPanel
            {
                ColumnCount = 4,
                RowCount = 2,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
            };

            var preview = new WyZedLinePreview { LineItem = lineItem, EnableOnClickContextMenu = true };
            // Changing the look in the preview only repaints the chart; the legend is not rebuilt.
            preview.LineConfigurationChanged += (sender, e) => _zedGraph.Invalidate();
            layout.Controls.Add(preview, 0, 0);
            layout.SetRowSpan(preview, 2);

            // The check box text is taken once from the line's name; it starts from the line's
            // current visibility.
            _visible = new CheckBox { Text = lineItem.ToString(), Checked = lineItem.IsVisible, AutoSize = true };
            _visible.CheckedChanged += Visible_CheckedChanged;
            layout.Controls.Add(_visible, 1, 0);

            _averageValue = new Label { AutoSize = true };
            layout.Controls.Add(_averageValue, 1, 1);

            var moveUp = new Button { Text = "\u25B2", Width = 24, Height = 22 };
            // Each button click reads LineItem at click time and passes its input element to the
            // chart.
            moveUp.Click += (sender, e) => _zedGraph.MoveLineUp(LineItem.InputElement);
            layout.Controls.Add(moveUp, 2, 0);

            var moveDown = new Button { Text = "\u25BC", Width = 24, Height = 22 };
            moveDown.Click += (sender, e) => _zedGraph.MoveLineDown(LineItem.InputElement);
            layout.Controls.Add(moveDown, 2, 1);

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(layout);
        }

        /// <summary>
        /// Shows the mean value of the line in the visible range of the chart.
        /// </summary>
        public void RefreshAverageValue()
        {
            // The method can be called from any thread; off the UI thread it queues itself there
            // and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)RefreshAverageValue);
                return;
            }

            double mean = _zedGraph.GetVisibleMeanValue(LineItem.InputElement);
            // When the chart returns NaN for the mean, the label is cleared instead of showing a
            // number.
            if (double.IsNaN(mean))
            {
                _averageValue.Text = string.Empty;
            }
            else if (LineItem.InputElement.ValueType == WyValueType.Temperature)
            {
                // Temperature lines use the default temperature format; every other line is shown
                // as an angle in the chart's angle format preset.
                _averageValue.Text = "Ø " + WyDynamSettings.DefaultTemperatureFormat.ToString(mean, true);
            }
            else
            {
                _averageValue.Text = "Ø " + Angle.ToString(mean, _zedGraph.AngleFormatPreset, true);
            }
        }

        private void Visible_CheckedChanged(object sender, EventArgs e)
        {
            // Visibility is written to the line first, so the chart sees the new state when it is
            // notified.
            LineItem.IsVisible = _visible.Checked;
            _zedGraph.LineVisibilityChanged();
        }
    }
}
