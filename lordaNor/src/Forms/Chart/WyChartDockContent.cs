/*
 * A dockable chart window puts a WyZedGraphControl under a toolbar and acts as a thin controller
 * between the two. Each toolbar handler writes one setting (scale mode, grid flags, split mode,
 * column count, window length, units) into the graph control. updateGuiControls goes the other
 * way, reading the graph's state back into button checks and visibility; it runs from Start and
 * from the graph's ScaleModeChanged event, which OnLoad subscribes. The three constructors differ
 * only in how the graph control is built, and each runs InitializeComponent first so that
 * toolStripContainer1 exists before the graph is added to its content panel.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;
using lordaNor.Elements.SamplerElements;
using lordaNor.Resources;
using lordaNor.Properties;

namespace lordaNor.Forms.Chart
{
    internal partial class WyChartDockContent : DockContent, IWyAngleFormatProvider
    {
        private static readonly TimeSpan DefaultWindowTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Only FormClosing reads this, and it null-checks the host there; the first constructor
        /// dereferences it directly, so that path needs a non-null host.
        /// </summary>
        private readonly IWyChartHost _chartHost;

        public WyZedGraphControl ZedGraph
        {
            get { return _graphControl; }
        }
        /// <summary>
        /// Created once in each constructor and exposed as ZedGraph, so ZedGraph and _graphControl
        /// always refer to the same instance.
        /// </summary>
        private readonly WyZedGraphControl _graphControl;


        public WyChartDockContent(IWyChartHost chartHost)
        {
            _chartHost = chartHost;
            InitializeComponent();
            

            // Takes the program and sampler element from the host; the graph starts in AutoScale
            // mode.
            _graphControl = new WyZedGraphControl(chartHost.Program, _chartHost.SamplerElement);
            _graphControl.Dock = DockStyle.Fill;
            _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.AutoScale;
            toolStripContainer1.ContentPanel.Controls.Add(_graphControl);
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="parentChartElement"></param>
        /// <param name="original"></param>
        internal WyChartDockContent(IWyChartHost parentChartElement, WyChartDockContent original)
        {
            _chartHost = parentChartElement;
            InitializeComponent();

            // Builds the graph from the original window's control, then forces AutoScale
            // regardless of the original's scale mode.
            _graphControl = new WyZedGraphControl(original.ZedGraph);
            _graphControl.Dock = DockStyle.Fill;
            _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.AutoScale;
            toolStripContainer1.ContentPanel.Controls.Add(_graphControl);
        }

        /// <summary>
        /// Constructor for loading from project XML.
        /// </summary>
        /// <param name="parentChartElement"></param>
        /// <param name="xmlNode"></param>
        /// <param name="dypVersion"></param>
        internal WyChartDockContent(IWyChartHost parentChartElement, XmlNode xmlNode, DynamProjectFileVersion dypVersion)
        {
            _chartHost = parentChartElement;
            InitializeComponent();

            // As with the clone constructor, any scale mode read from the XML is overwritten with
            // AutoScale on the next lines.
            _graphControl = new WyZedGraphControl(parentChartElement.Program, xmlNode, dypVersion);
            _graphControl.Dock = DockStyle.Fill;
            _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.AutoScale;
            toolStripContainer1.ContentPanel.Controls.Add(_graphControl);
        }


        /// <summary>
        /// All persisted chart state lives in the graph control; the toolbar keeps none of its own.
        /// </summary>
        public void SaveToXml(XmlTextWriter writer)
        {
            _graphControl.SaveToXml(writer);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //
            // Angle Unit
            //
            // Config DropDownButton
            this.ddbtnAngleUnit.DropDown.Items.Clear();
            // Each item added below carries its value in Tag, which AngleUnit_ItemClicked reads
            // back when the item is clicked.
            this.ddbtnAngleUnit.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(AngleUnit_ItemClicked);
            
            foreach(WyDynamAngleFormatPreset preset in WyAngleFormat.AngleFormatPresets)
            {
                ToolStripButton btn = new ToolStripButton(preset.ToString());
                btn.Tag = preset;
                ddbtnAngleUnit.DropDown.Items.Add(btn);
            }


            //
            // Time Unit
            //
            // Config DropDownButton
            this.ddbtnTimeUnit.DropDown.Items.Clear();
            // Items are tagged with their WyXAxisFormatType so TimeUnit_ItemClicked can recover
            // the enum value from the clicked item.
            this.ddbtnTimeUnit.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(TimeUnit_ItemClicked);

            foreach (WyXAxisFormatType type in Enum.GetValues(typeof(WyXAxisFormatType)))
            {
                string s = WyXAxisFormatTypeConverter.ConvertToString(type);

                ToolStripButton btn = new ToolStripButton(s);
                btn.Tag = type;
                ddbtnTimeUnit.DropDown.Items.Add(btn);
            }


            // apply the x-axis format set before loading (TimeSinceStart unless set otherwise)
            this.ZedGraph.XAxisFormat = this.ZedGraph.XAxisFormat;
            // Scale-mode changes made before this subscription, such as the AutoScale set in the
            // constructors, do not update the toolbar until Start calls updateGuiControls.
            this.ZedGraph.ScaleModeChanged += new EventHandler(ZedGraph_ScaleModeChanged);
            this.ZedGraph.IsShowHScrollBar = true;
            this.ZedGraph.IsShowVScrollBar = true;
            this.ZedGraph.PerformLayout();
        }


        /// <summary>
        /// Starts the graph first, then shows only the master title, hides each pane's title and
        /// gives every pane's X axis the seconds label.
        /// </summary>
        public void Start(DateTime startTime, WySamplerElementBase samplerElement)
        {
            _graphControl.Start(startTime);

            this.ZedGraph.MasterPane.Title.IsVisible = true;
            foreach (var pane in this.ZedGraph.MasterPane.PaneList)
            {
                pane.Title.IsVisible = false;
                pane.XAxis.Title.Text = lordaNor.Resources.Strings.Chart_XAxisLabel_Seconds;
            }

            // Assigns the current value back to itself so the setter runs again after Start.
            this.ZedGraph.SplitMode = _graphControl.SplitMode;
            this.btnAutoRefresh.Checked = _graphControl.AutoRefresh;

            cbSplitColumns.Items.Clear();
            // The bound is inclusive, so the combo holds Count + 1 entries; with 3 line items it
            // lists 0, 1, 2 and 3.
            for (int i = 0; i <= _graphControl.LineItems.Count; i++)
            {
                cbSplitColumns.Items.Add(new SplitColumnCount(i));
            }
            // Clamps to the last entry: a ColumnCount of 5 with 3 lines selects index 3. Selecting
            // an entry fires toolStripComboBox1_SelectedIndexChanged, which writes that entry's
            // ColumnCount back to the graph.
            cbSplitColumns.SelectedIndex = Math.Min(_graphControl.ColumnCount, cbSplitColumns.Items.Count - 1);

            // Each uncheck that actually changes state fires its CheckedChanged handler, which
            // clears the matching GridMode flag or turns off ShowTopScale.
            this.btnGridX.Checked = false;
            this.btnGridY.Checked = false;
            this.btnShowScale.Checked = false;
            this.updateGuiControls();

            // bring to front
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            this.BringToFront();
        }

        public void Stop()
        {
            //... do nothing;
        }

        public void Terminate()
        {
            _graphControl.Terminate();
        }


        private void TimeUnit_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag is WyXAxisFormatType)
            {
                this.ZedGraph.XAxisFormat = (WyXAxisFormatType) e.ClickedItem.Tag;
            }
        }

        private void AngleUnit_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.AngleFormatPreset = e.ClickedItem.Tag as WyDynamAngleFormatPreset;
        }

        /// <summary>
        /// This button has no CheckOnClick, so its Checked state is set only by updateGuiControls:
        /// checked means AutoScale is active and a click switches to ZoomOut, while any other mode
        /// returns to AutoScale.
        /// </summary>
        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            if (this.btnZoomOut.Checked)
            {
                _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.ZoomOut;
            }
            else
            {
                _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.AutoScale;
            }
        }

        /// <summary>
        /// Checked means ScrollWindow is active, so a click drops to Manual; otherwise ScrollWindow
        /// is set first and then given the window length from the text box.
        /// </summary>
        private void btnScrollWindow_Click(object sender, EventArgs e)
        {
            if (this.btnScrollWindow.Checked)
            {
                _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.Manual;
            }
            else
            {
                _graphControl.ScaleMode = WyZedGraphControl.ScaleModeType.ScrollWindow;
                _graphControl.ScrollWindowLength = this.ttbWindowTime.TimeSpan;
            }
        }

        /// <summary>
        /// This button is visible only in ScrollWindow mode, as updateGuiControls sets it.
        /// </summary>
        private void btnScaleY_CheckedChanged(object sender, EventArgs e)
        {
            _graphControl.ScaleYInScrollMode = this.btnScaleY.Checked;
        }

        /// <summary>
        /// Toggles X and copies the result to Y, so a mixed state collapses to both on or both off:
        /// X on and Y off becomes X off and Y off.
        /// </summary>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            this.btnGridX.Checked = !this.btnGridX.Checked;
            this.btnGridY.Checked = this.btnGridX.Checked;
        }

        /// <summary>
        /// X and Y are separate bits in GridMode, so each handler sets or clears only its own bit.
        /// </summary>
        private void btnGridX_CheckedChanged(object sender, EventArgs e)
        {
            if (this.btnGridX.Checked)
                _graphControl.GridMode |= WyZedGraphControl.GridModeType.XAxis;
            else
                _graphControl.GridMode &= ~WyZedGraphControl.GridModeType.XAxis;
        }


        private void btnGridY_CheckedChanged(object sender, EventArgs e)
        {
            if (this.btnGridY.Checked)
                _graphControl.GridMode |= WyZedGraphControl.GridModeType.YAxis;
            else
                _graphControl.GridMode &= ~WyZedGraphControl.GridModeType.YAxis;
        }


        private void btnSplit_CheckedChanged(object sender, EventArgs e)
        {
            _graphControl.SplitMode = (this.btnSplit.Checked) ? WyZedGraphControl.SplitModeType.Split : WyZedGraphControl.SplitModeType.Combined;
            // The column-count combo only applies to split mode, so it is shown or hidden with the
            // split button.
            cbSplitColumns.Visible = btnSplit.Checked;
        }


        private void ttbWindowTime_ValueChanged(object sender, EventArgs e)
        {
            // Written on every edit, even when the graph is not in ScrollWindow mode.
            _graphControl.ScrollWindowLength = this.ttbWindowTime.TimeSpan;
        }

        private void updateGuiControls()
        {
            // Manual and ZoomOut share one toolbar state, with neither mode button checked and the
            // scroll-window controls hidden.
            switch (this.ZedGraph.ScaleMode)
            {
                case WyZedGraphControl.ScaleModeType.Manual:
                case WyZedGraphControl.ScaleModeType.ZoomOut:
                    btnZoomOut.Checked = false;
                    btnScrollWindow.Checked = false;
                    btnScaleY.Visible = false;
                    ttbWindowTime.Visible = false;
                    break;
                case WyZedGraphControl.ScaleModeType.AutoScale:
                    btnZoomOut.Checked = true;
                    btnScrollWindow.Checked = false;
                    btnScaleY.Visible = false;
                    ttbWindowTime.Visible = false;
                    break;
                case WyZedGraphControl.ScaleModeType.ScrollWindow:
                    btnZoomOut.Checked = false;
                    btnScrollWindow.Checked = true;
                    btnScaleY.Visible = true;
                    // Setting Checked fires btnScaleY_CheckedChanged, which writes the same value
                    // back into the graph.
                    btnScaleY.Checked = _graphControl.ScaleYInScrollMode;
                    ttbWindowTime.Visible = true;
                    ttbWindowTime.TimeSpan = _graphControl.ScrollWindowLength;
                    ttbWindowTime.ForceUnitToText();
                    break;

            }

            // If btnSplit's checked state changes here, btnSplit_CheckedChanged fires and sets
            // SplitMode to the value it already has.
            bool b = (_graphControl.SplitMode == WyZedGraphControl.SplitModeType.Split);
            this.btnSplit.Checked = b;
            cbSplitColumns.Visible = b;
        }


        private void ZedGraph_ScaleModeChanged(object sender, EventArgs e)
        {
            updateGuiControls();
        }

        private void WyChartDockContent_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is intercepted: when the host's program has a parent form, that
            // form is brought forward and the close is cancelled, so the window stays alive. Other
            // close reasons proceed normally.
            switch (e.CloseReason)
            {
                case CloseReason.UserClosing:
                    if (_chartHost != null && _chartHost.Program != null && _chartHost.Program.ParentForm != null)
                    {
                        _chartHost.Program.ParentForm.BringToFront();
                        e.Cancel = true;
                    }
                    break;
            }
        }

        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            // Save
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Portable Network Graphic|*.png|Bitmap|*.bmp";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    using (var image = _graphControl.GetImage())
                    {
                        // FilterIndex is 1-based and follows the filter order, so 2 selects Bitmap
                        // and anything else saves PNG; the image is disposed after saving.
                        image.Save(sfd.FileName, sfd.FilterIndex == 2 ? ImageFormat.Bmp : ImageFormat.Png);
                    }
                }
            }

        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            _graphControl.DoPrint();
        }

        private void btnShowScale_CheckedChanged(object sender, EventArgs e)
        {
            _graphControl.ShowTopScale = this.btnShowScale.Checked;
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            _graphControl.Copy(true);
        }

        /// <summary>
        /// A pass-through to the graph control with no local state; AngleUnit_ItemClicked writes it
        /// from the dropdown.
        /// </summary>
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            get { return _graphControl.AngleFormatPreset; }
            set
            {
                _graphControl.AngleFormatPreset = value;
            }
        }

        public bool UsesDefaultAngleFormat
        {
            get
            {
                return _graphControl.UsesDefaultAngleFormat;
            }
            set
            {
                _graphControl.UsesDefaultAngleFormat = value;
            }
        }


        private void btnHelp_Click(object sender, EventArgs e)
        {
            WyHelp.Show("Chart.htm");
        }

        private void btnAutoRefresh_Click(object sender, EventArgs e)
        {
            // This button has no CheckOnClick, so its check mark is copied from the graph's flag
            // after toggling, keeping the two in step.
            _graphControl.AutoRefresh = !_graphControl.AutoRefresh;
            this.btnAutoRefresh.Checked = _graphControl.AutoRefresh;
        }

        private void btnManualRefresh_Click(object sender, EventArgs e)
        {
            // Redraws on demand, independent of the AutoRefresh setting.
            _graphControl.ForceRedraw();
        }

        private void toolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when no entry is selected, and in that case the graph's column
            // count is left unchanged.
            SplitColumnCount item = cbSplitColumns.SelectedItem as SplitColumnCount;
            if (item != null)
            {
                _graphControl.ColumnCount = item.ColumnCount;
            }

        }
    }
}
