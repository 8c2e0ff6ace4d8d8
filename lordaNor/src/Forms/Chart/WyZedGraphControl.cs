/*
 * Plots the line items of input elements over time in a ZedGraph chart, with all lines in one pane
 * or one pane per line, and keeps the axes scaled and labelled. The ordered dictionary _lines maps
 * each input element to its WyLineItem, and its order is the display order. Changes of split mode,
 * column count, line visibility or line order rebuild the MasterPane pane list through
 * SplitModeChanged. A point-list provider must be set by the constructor or by SetSampler before
 * ExecuteCycle or scaling can work; ExecuteCycle reads scroll limits from it and redraws when a
 * line reports new data, and PerformScale applies the current ScaleModeType, which a user zoom
 * turns into Manual. Axis labels and hover text come from event handlers that show X as seconds
 * since start or as an absolute date, Y as an angle and Y2 as a temperature.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using Calsaria.Support.Units;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Resources;
using lordaNor.WyBus;
using ZedGraph;
using Time = Calsaria.Support.Units.Time;

namespace lordaNor.Forms.Chart
{
    /// <summary>
    /// Derives from ZedGraphControl to reuse its MasterPane, zoom handling and point-value
    /// tooltips; the state below decides how panes are built and how their axes are scaled.
    /// </summary>
    internal class WyZedGraphControl : ZedGraph.ZedGraphControl, IWyAngleFormatProvider
    {
        #region members

        /// <summary>
        /// minimum scroll window length in seconds
        /// </summary>
        private const int MinScrollWindowLength = 5;
        /// <summary>
        /// Category name under which the designer property grid groups this control's properties
        /// and events.
        /// </summary>
        private const string GraphControlCategory = "Graph Control";
        /// <summary>
        /// Supplies the fallback angle format preset and the program name used in load warnings.
        /// </summary>
        private readonly WyProgram _program;
        /// <summary>
        /// Created once in the constructor and reused for ResetAutoScale, AxisChange and DoLayout
        /// calculations.
        /// </summary>
        private readonly Graphics _graphics;
        /// <summary>
        /// Source of the X/Y data limits used for the scroll ranges and for scroll-window scaling;
        /// while it is null, PerformScale returns at once. SetSampler replaces it.
        /// </summary>
        private IWyZedGraphPointListProvider _pointListProvider;
        /// <summary>
        /// Keys are IWyInputElement and values their WyLineItem; insertion order is the display
        /// order used for panes, and MoveLineUp/MoveLineDown change it.
        /// </summary>
        private readonly OrderedDictionary _lines = new OrderedDictionary();
        private SplitModeType _splitMode;
        private WyXAxisFormatType _xAxisFormat;
        /// <summary>
        /// Starts as ZoomOut, so the first scale after a provider exists zooms out once and then
        /// switches to Manual.
        /// </summary>
        private ScaleModeType _scaleMode = ScaleModeType.ZoomOut;
        private GridModeType _gridMode;
        /// <summary>
        /// Line items read from XML that wait for a sampler; SetSampler connects them, adds them to
        /// _lines and then clears this field.
        /// </summary>
        private IEnumerable<WyLineItem> _loadedLineItems;
        private int _columnCount;
        /// <summary>
        /// Set just before RestoreScale in XAxisFormatChanged so that the next zoom event is
        /// swallowed and does not switch the scale mode to Manual.
        /// </summary>
        private bool _xAxisChangePending = false;
        private bool _scaleYInScrollMode = false;
        private bool _useFastDrawingMode = true;
        private TimeSpan _scrollWindowLength = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Once the summed point count of all lines is above this, ExecuteCycle turns off cursor
        /// and point value display.
        /// </summary>
        private int _maxPointsForFullFunctionality = 1000000;
        /// <summary>
        /// Set by ForceRedraw. In AutoScale, PerformZoomOut rescales only when this is set or the
        /// zoom is forced, and it clears the flag.
        /// </summary>
        private bool _dataPointsChanged = false;
        /// <summary>
        /// When false, ExecuteCycle still reports that a refresh is needed but does not redraw;
        /// Start sets it back to true.
        /// </summary>
        private bool _autoRefresh = true;
        private bool _showTopScale = false;
        /// <summary>
        /// Origin of the X axis: X values are seconds after this time, so date labels add
        /// xValue*1e7 ticks to its Ticks.
        /// </summary>
        private DateTime _startTime;
        #endregion // members

        #region constants
        /// <summary>
        /// Attribute names written by SaveToXml and read by the XML constructor; renaming any of
        /// them means attributes written earlier no longer match.
        /// </summary>
        private const string XmlAttributeSplitMode = "splitMode";
        private const string XmlAttributeSplitColumns = "splitColumns";
        private const string XmlAttributeScrollMode = "scrollMode";
        private const string XmlAttributeScrollWindowLength = "ScrollWindowLength";
        private const string XmlAttributeScaleYInScrollMode = "ScaleYInScrollMode";
        private const string _XmlNodeName = "ChartControl";
        /// <summary>
        /// Unit passed to Time.ToString by FormatSeconds for the time-since-start labels.
        /// </summary>
        private const TimeUnit FormatSecondsTimeUnit = TimeUnit.Second;
        /// <summary>
        /// Each row is a major step and its minor step, in seconds, ordered from widest to
        /// narrowest; SetupXScaleStep uses the first row whose major step is below a third of the
        /// visible span.
        /// </summary>
        private static readonly double[,] _DefaultXAxisScaling = new double[,]
            {
                { 604800, 86400 }, //  7 days,  1 day 
                {  86400, 21600 }, //  1 day,  6 hours 
                {  43200, 10800 }, //  12 hours,  3 hours 
                {  21600,  3600 }, //  6 hours,  1 hour
                {  10800,  1800 }, //  3 hours, 30 minutes 
                {   3600,   900 }, //  1 hour,  15 minutes 
                {   1800,   300 }, //  30 minutes,  5 minutes
                {    600,   120 }, //  10 minutes,  2 minutes 
                {    300,    60 }, //  5 minutes,  1 minute 
                {     60,    15 }, //  1 minute, 15 seconds 
                {     30,     5 }, //  30 seconds, 5 seconds 
                {     10,     2 }, // 10 seconds, 2 seconds
                {      5,     1 }, //  5 seconds, 1 second
                {      1,   0.1 }, // 1 second, 100 ms
            };
        #endregion // constants

        #region public properties

        /// <summary>
        /// Grid mode
        /// </summary>
        [Category(GraphControlCategory)]
        public GridModeType GridMode
        {
            get { return _gridMode; }
            set
            {
                _gridMode = value;
                // Applies the flags to every existing pane at once; panes built later get them
                // through the GridModeChanged call in SplitModeChanged.
                GridModeChanged();
            }
        }

        /// <summary>
        /// Shows the time scale also above the panes
        /// </summary>
        [Category(GraphControlCategory)]
        public bool ShowTopScale
        {
            get { return _showTopScale; }
            set
            {
                _showTopScale = value;
                // SetupGraphPane reads the same field, so panes created later by a layout change
                // get the same top-axis visibility.
                foreach (var graphPane in MasterPane.PaneList)
                {
                    graphPane.X2Axis.IsVisible = value;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Split mode
        /// </summary>
        [Category(GraphControlCategory)]
        public SplitModeType SplitMode
        {
            get { return _splitMode; }
            set
            {
                // The previous mode is passed on so that a switch from Split to Combined in Manual
                // scale can carry the shared Y range over into the single pane.
                var oldSplitMode = _splitMode;
                _splitMode = value;
                SplitModeChanged(oldSplitMode);
            }
        }

        /// <summary>
        /// ColumnCount per number of line items in split mode
        /// </summary>
        [Category(GraphControlCategory)]
        public int ColumnCount
        {
            get { return _columnCount; }
            set
            {
                // Rebuilding is skipped when the value is unchanged or the chart is combined,
                // because the column count has no effect on the combined layout.
                if (_columnCount != value)
                {
                    _columnCount = value;
                    if (_splitMode == SplitModeType.Split)
                    {
                        SplitModeChanged(_splitMode);
                    }
                }
            }
        }

        /// <summary>
        /// X axis format
        /// </summary>
        [Category(GraphControlCategory)]
        public WyXAxisFormatType XAxisFormat
        {
            get { return _xAxisFormat; }
            set
            {
                _xAxisFormat = value;
                // Reformats the X axis of every pane at once; the stored value is also read by the
                // label handlers on each redraw.
                XAxisFormatChanged();
            }
        }

        /// <summary>
        /// Property wrapper for the ZedGraph scale mode
        /// </summary>
        [Category(GraphControlCategory)]
        public ScrollModeType ScrollMode
        {
            // Only ScrollWindow reads back as ScrollWindow; Manual, ZoomOut and AutoScale all read
            // as AutoScale.
            get { return scaleToScroll(_scaleMode); }
            set
            {
                // Setting ScaleMode scales with the changed flag and raises ScaleModeChanged; the
                // PerformScale call after it scales once more with the flag false.
                ScaleMode = scrollToScale(value);
                PerformScale();
                SetupYScaleStep();
            }
        }

        /// <summary>
        /// The getter returns a new list of the keys in display order, so changing that list does
        /// not change the chart.
        /// </summary>
        public IList<IWyInputElement> InputElements
        {
            get
            {
                var result = new List<IWyInputElement>();
                foreach (IWyInputElement inputElement in _lines.Keys)
                {
                    result.Add(inputElement);
                }

                return result;
            }
            set
            {
                // inputElements starts as the current keys and is reduced to those to remove;
                // newInputElements starts as the requested list and is reduced to those to add.
                // Elements found in both keep their WyLineItem and their position.
                var inputElements = new LinkedList<IWyInputElement>(InputElements);
                var newInputElements = new LinkedList<IWyInputElement>(value);
                foreach (var inputElement in value)
                {
                    inputElements.Remove(inputElement);
                    inputElements.Remove(inputElement);
                }

                // Drops requested elements that already have a line, because OrderedDictionary.Add
                // throws on a key that is already present.
                foreach (var inputElement in _lines.Keys)
                {
                    newInputElements.Remove((IWyInputElement)inputElement);
                }

                foreach (var inputElement in inputElements)
                {
                    _lines.Remove(inputElement);
                }

                // New elements are appended at the end of the order in the sequence given; this
                // setter does not rebuild panes itself.
                foreach (var inputElement in newInputElements)
                {
                    _lines.Add(inputElement, new WyLineItem(_pointListProvider, inputElement));
                }

                // The order-changed event fires only when something was actually removed or added.
                if (inputElements.Count > 0 || newInputElements.Count > 0)
                {
                    RaiseLineItemOrderChangedEvent();
                }
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public int NumberOfLines
        {
            get { return _lines.Count; }
        }

        [Browsable(true)]
        [Category(GraphControlCategory)]
        [ReadOnly(true)]
        public List<WyLineItem> LineItems
        {
            // Builds a new list of the line items in display order on every read.
            get
            {
                var result = new List<WyLineItem>();
                foreach (var chartLine in _lines.Values)
                {
                    result.Add((WyLineItem)chartLine);
                }

                return result;
            }
        }

        [Browsable(false)]
        public bool AutoRefresh
        {
            get { return _autoRefresh; }
            set { _autoRefresh = value; }
        }

        /// <summary>
        /// An element that already has a line is ignored; a new line goes to the end of the order.
        /// </summary>
        public void AddInputElement(IWyInputElement inputElement)
        {
            if (!_lines.Contains(inputElement))
            {
                var lineItem = new WyLineItem(_pointListProvider, inputElement);
                _lines.Add(inputElement, lineItem);

                // Equalize color and width with input element if inputElement is a moving average
                WyMovingAverage movingAverage = inputElement as WyMovingAverage;
                if (movingAverage != null)
                {
                    WyLineItem origLineItem = GetLineItem(movingAverage.InputElement);
                    if (origLineItem != null)
                    {
                        lineItem.Color = origLineItem.Color;
                        lineItem.Line.Width = origLineItem.Line.Width + 2;
                    }
                }

                // Like the InputElements setter, this raises the event but does not rebuild the
                // panes.
                RaiseLineItemOrderChangedEvent();
            }
        }

        /// <summary>
        /// An element without a line is ignored and raises no event.
        /// </summary>
        public void RemoveInputElement(IWyInputElement inputElement)
        {
            if (_lines.Contains(inputElement))
            {
                _lines.Remove(inputElement);
                RaiseLineItemOrderChangedEvent();
            }
        }

        [Category(GraphControlCategory)]
        [DefaultValue(true)]
        public bool UseFastDrawingMode
        {
            get { return _useFastDrawingMode; }
            set { _useFastDrawingMode = value; }
        }

        /// <summary>
        /// Property wrapper for the ZedGraph scale mode
        /// </summary>
        [Category(GraphControlCategory)]
        public ScaleModeType ScaleMode
        {
            get { return _scaleMode; }
            set
            {
                // changed is taken before the assignment: setting the same mode still rescales,
                // but it does not force a zoom-out in AutoScale and raises no ScaleModeChanged.
                bool changed = _scaleMode != value;
                _scaleMode = value;
                L("New scale mode: {0}", _scaleMode.ToString());
                // Setting ZoomOut enters this setter again from PerformScale, which sets Manual
                // after one zoom-out, so listeners get two ScaleModeChanged events and the mode
                // already reads Manual for both.
                PerformScale(changed);
                if (changed) RaiseScaleModeChangedEvent();
            }
        }

        [Category(GraphControlCategory)]
        public bool ScaleYInScrollMode
        {
            get { return _scaleYInScrollMode; }
            set { _scaleYInScrollMode = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public DateTime StartTime
        {
            get { return _startTime; }
        }

        public double StartTimeSeconds
        {
            // Whole seconds counted from DateTime.MinValue; the integer division drops any
            // fraction of a second.
            get { return _startTime.Ticks/TimeSpan.TicksPerSecond; }
        }

        [Category(GraphControlCategory)]
        [DefaultValue(TimeSpan.TicksPerMinute*10)]
        [Editor(typeof(TimeUnitTypeConverter), typeof(UITypeEditor))]
        public TimeSpan ScrollWindowLength
        {
            get { return _scrollWindowLength; }
            set
            {
                // No lower limit is applied here; only the XML constructor raises short lengths to
                // MinScrollWindowLength.
                _scrollWindowLength = value;
                ScrollWindowLengthChanged();
            }
        }

        public double ScrollWindowLengthSeconds
        {
            // Truncated to whole seconds, e.g. a 90.5 s window reads as 90.
            get { return _scrollWindowLength.Ticks/TimeSpan.TicksPerSecond; }
        }

        [Category(GraphControlCategory)]
        [DefaultValue(1000000)]
        public int MaxPointsForFullFunctionality
        {
            get { return _maxPointsForFullFunctionality; }
            set { _maxPointsForFullFunctionality = value; }
        }

        #endregion // public properties

        #region private properties

        /// <summary>
        /// Maps the four scale modes onto the two scroll modes that are stored and shown; Manual
        /// and ZoomOut become AutoScale.
        /// </summary>
        private ScrollModeType scaleToScroll(ScaleModeType scaleMode)
        {
            switch (scaleMode)
            {
                case ScaleModeType.ScrollWindow:
                    return ScrollModeType.ScrollWindow;
                default:
                    return ScrollModeType.AutoScale;
            }
        }

        /// <summary>
        /// Reverse mapping: anything other than ScrollWindow becomes AutoScale, so a loaded chart
        /// never starts in Manual or ZoomOut.
        /// </summary>
        private ScaleModeType scrollToScale(ScrollModeType scrollMode)
        {
            switch (scrollMode)
            {
                case ScrollModeType.ScrollWindow:
                    return ScaleModeType.ScrollWindow;
                default:
                    return ScaleModeType.AutoScale;
            }
        }

        #endregion // private properties

        #region constructors

        /// <summary>
        /// Setup shared by every public constructor: hooks the tooltip and zoom handlers,
        /// synchronises X axes, turns off the context menu and master legend, and applies the
        /// preferred font family when it is available.
        /// </summary>
        private WyZedGraphControl(WyProgram program)
            : base()
        {
            _program = program;
            _graphics = CreateGraphics();
            // OnPointValueEvent builds the hover text; OnZoomEvent switches the scale mode to
            // Manual after a user zoom.
            base.PointValueEvent += OnPointValueEvent;
            IsShowPointValues = true;
            base.ZoomEvent += OnZoomEvent;
            // In split mode, zooming or panning one pane moves the X range of all panes together.
            IsSynchronizeXAxes = true;
            IsShowContextMenu = false;
            this.MasterPane.Legend.IsVisible = false;
            this.GraphPane.IsAlignGrids = true;
            MasterPane.IsFontsScaled = false;
            string preferredFamilyName = "M+ 1p regular";
            // GDI+ substitutes another family when the requested one is missing, so comparing
            // Font.Name shows whether the preferred family is installed.
            var f = new Font(preferredFamilyName, 10);
            if (f.Name == preferredFamilyName)
            {
                this.GraphPane.Title.FontSpec.Family = preferredFamilyName;
                this.GraphPane.XAxis.Title.FontSpec.Family = preferredFamilyName;
                this.GraphPane.XAxis.Scale.FontSpec.Family = preferredFamilyName;
                this.GraphPane.YAxis.Title.FontSpec.Family = preferredFamilyName;
                this.GraphPane.YAxis.Scale.FontSpec.Family = preferredFamilyName;
            }

            // The scroll ranges are set from the point-list provider in ExecuteCycle instead.
            IsAutoScrollRange = false;
        }
        
        /// <summary>
        /// When DesignMode is true the provider stays null, so PerformScale does nothing.
        /// </summary>
        public WyZedGraphControl(WyProgram program, IWyZedGraphPointListProvider pointListProvider)
            : this(program)
        {
            if (DesignMode) return;
            _pointListProvider = pointListProvider;
        }

        public WyZedGraphControl(WyZedGraphControl original)
            : this(original._program, original._pointListProvider)
        {
            // Copies layout and scale settings only; the copy starts with no lines and keeps the
            // defaults for grid mode, axis format, top scale and angle preset. Fields are set
            // directly, so no panes are rebuilt and no events fire.
            _splitMode = original._splitMode;
            _columnCount = original._columnCount;
            _scaleMode = original._scaleMode;
            _scrollWindowLength = original._scrollWindowLength;
            _scaleYInScrollMode = original._scaleYInScrollMode;
        }

        /// <summary>
        /// Reads the settings and the saved line items; the lines wait in _loadedLineItems until
        /// SetSampler attaches them, and no pane is built here.
        /// </summary>
        public WyZedGraphControl(WyProgram program, XmlNode xmlNode, DynamProjectFileVersion dypVersion)
            : this(program)
        {
            long scrollWindowLengthSeconds = 60;
            ScrollModeType scrollMode = ScrollModeType.AutoScale;
            WyConst.ParseXmlAttribute(out _splitMode, xmlNode, XmlAttributeSplitMode, SplitModeType.Combined);
            WyConst.ParseXmlAttribute(out _columnCount, xmlNode, XmlAttributeSplitColumns, 0);
            WyConst.ParseXmlAttribute(out scrollMode, xmlNode, XmlAttributeScrollMode, ScrollModeType.AutoScale);
            WyConst.ParseXmlAttribute(out scrollWindowLengthSeconds, xmlNode, XmlAttributeScrollWindowLength, 60L);
            WyConst.ParseXmlAttribute(out _scaleYInScrollMode, xmlNode, XmlAttributeScaleYInScrollMode, false);
            // Only AutoScale or ScrollWindow can result, because the stored value is the
            // two-valued scroll mode.
            _scaleMode = scrollToScale(scrollMode);
            // e.g. a stored length of 2 seconds is raised to 5 and logged as a warning; 5 seconds
            // and more are kept.
            if (scrollWindowLengthSeconds < MinScrollWindowLength)
            {
                W("Limit scrollWindowLengthSeconds to {0} seconds while loading program {1}", MinScrollWindowLength, _program.ProgramName);
                scrollWindowLengthSeconds = MinScrollWindowLength;
            }

            _scrollWindowLength = TimeSpan.FromSeconds(scrollWindowLengthSeconds);
            _loadedLineItems = WyLineItem.LoadFromXml(xmlNode, dypVersion);
        }

        #endregion // constructors

        #region XML serialization

        /// <summary>
        /// Writes the attributes under the names the XML constructor reads, then each line item in
        /// display order. The scale mode is stored as a scroll mode, so Manual and ZoomOut are
        /// saved as AutoScale, and the window length as whole seconds.
        /// </summary>
        public void SaveToXml(XmlTextWriter writer)
        {
            writer.WriteXmlAttribute(XmlAttributeSplitMode, _splitMode);
            writer.WriteXmlAttribute(XmlAttributeSplitColumns, _columnCount);
            writer.WriteXmlAttribute(XmlAttributeScrollMode, scaleToScroll(_scaleMode));
            writer.WriteXmlAttribute(XmlAttributeScrollWindowLength, (int)_scrollWindowLength.TotalSeconds);
            writer.WriteXmlAttribute(XmlAttributeScaleYInScrollMode, _scaleYInScrollMode);
            foreach (var obj in _lines.Values)
            {
                var lineItem = (WyLineItem)obj;
                lineItem.SaveToXml(writer);
            }
        }

        #endregion // XML serialization

        #region public methods

        /// <summary>
        /// Makes the sampler the point-list provider and reconnects the existing lines; on the
        /// first call after XML loading it also moves the loaded lines into _lines. Every path
        /// shown returns true.
        /// </summary>
        public bool SetSampler(WySamplerElementBase samplerElement)
        {
            var result = true;
            _pointListProvider = samplerElement;
            foreach (WyLineItem lineItem in _lines.Values)
            {
                lineItem.Connect(samplerElement);
            }

            if (_loadedLineItems != null)
            {
                foreach (var lineItem in _loadedLineItems)
                {
                    lineItem.Connect(samplerElement);
                    if (lineItem.InputElement != null)
                    {
                        // Loaded lines are appended after any lines that are already present; a
                        // loaded line whose InputElement is still null after Connect is logged and
                        // dropped.
                        _lines.Add(lineItem.InputElement, lineItem);
                    }
                    else
                    {
                        W("Error connection line item");
                    }
                }

                // Clearing the list makes later calls only reconnect lines and never add them
                // again.
                _loadedLineItems = null;
            }

            return result;
        }

        /// <summary>
        /// Start recording data
        /// </summary>
        /// <param name="startTime">start time</param>
        public void Start(DateTime startTime)
        {
            // The start time is the zero of the X axis for date labels; existing panes get a new
            // BaseTic from it only when the X axis format is applied again.
            _startTime = startTime;
            _autoRefresh = true;
        }

        /// <summary>
        /// Update the scope display
        /// </summary>
        public bool ExecuteCycle(DateTime cycleTime)
        {
            // With no graph pane the cycle is reported as needing a refresh and no line is
            // touched.
            if (GraphPane == null)
            {
                return true;
            }

            // requiresRefresh combines the flags of all lines, so one changed line redraws the
            // whole chart.
            bool requiresRefresh = false;
            int pointCount = 0;
            foreach (WyLineItem lineItem in _lines.Values)
            {
                bool lineRequiresRefresh = lineItem.RequiresRefresh;
                requiresRefresh |= lineRequiresRefresh;
                // Counts every point of every line, hidden or not, including points outside the
                // visible range.
                pointCount += lineItem.Points.Count;
                if (lineRequiresRefresh && lineItem.LineItemLegendEntry != null)
                {
                    // Only lines with new data recompute the average shown in their legend entry.
                    lineItem.LineItemLegendEntry.RefreshAverageValue();
                }
            }
            // Value display is only switched off here, never back on, e.g. three lines of 400000
            // points make 1200000 > 1000000 and turn both off.
            if (pointCount > _maxPointsForFullFunctionality)
            {
                IsShowCursorValues = false;
                IsShowPointValues = false;
            }

            // The scroll limits follow the provider's whole data range on each cycle, whatever the
            // scale mode.
            ScrollMinX = _pointListProvider.XMin;
            ScrollMaxX = _pointListProvider.XMax;
            ScrollMinY = _pointListProvider.YMin;
            ScrollMaxY = _pointListProvider.YMax;

            // With AutoRefresh off the return value still tells the caller that data changed.
            if (requiresRefresh && _autoRefresh)
            {
                ForceRedraw();
            }

            return requiresRefresh;
        }

        /// <summary>
        /// Marks the data as changed so that in AutoScale PerformZoomOut really rescales; in other
        /// modes the flag stays set until AutoScale runs.
        /// </summary>
        public void ForceRedraw()
        {
            _dataPointsChanged = true;
            PerformScale();
            Invalidate();
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Clears only the curves of the first pane (GraphPane); _lines and any other panes keep
        /// their items.
        /// </summary>
        public void Terminate()
        {
            if (GraphPane == null)
                return;

            GraphPane.CurveList.Clear();
        }

        /// <summary>
        /// Prepares a new pane and appends it to MasterPane; each pane built by SplitModeChanged
        /// comes through here, so all panes share the label handlers, X step and X format. The Y
        /// axes start hidden and the caller shows the axis a line needs: angles on YAxis,
        /// temperatures on Y2Axis.
        /// </summary>
        private void SetupGraphPane(GraphPane graphPane)
        {
            graphPane.Title.FontSpec.IsAntiAlias = true;
            graphPane.IsFontsScaled = false;
            graphPane.XAxis.Title.FontSpec.IsAntiAlias = true;
            graphPane.YAxis.Title.FontSpec.IsAntiAlias = true;
            graphPane.YAxis.IsVisible = false; // will be enabled when adding line
            graphPane.Y2Axis.IsVisible = false; // will be enabled when adding line
            graphPane.X2Axis.IsVisible = _showTopScale;
            // Label texts come from these handlers at draw time, so format settings changed
            // elsewhere show on the next redraw without a pane rebuild.
            graphPane.XAxis.ScaleTitleEvent += XAxisOnScaleTitleEvent;
            graphPane.X2Axis.ScaleTitleEvent += X2AxisOnScaleTitleEvent;
            graphPane.YAxis.ScaleTitleEvent += YAxisOnScaleTitleEvent;
            graphPane.Y2Axis.ScaleTitleEvent += Y2AxisOnScaleTitleEvent;
            graphPane.XAxis.ScaleFormatEvent += XAxisOnScaleFormatEvent;
            graphPane.X2Axis.ScaleFormatEvent += X2AxisOnScaleFormatEvent;
            graphPane.YAxis.ScaleFormatEvent += YAxisOnScaleFormatEvent;
            graphPane.Y2Axis.ScaleFormatEvent += Y2AxisOnScaleFormatEvent;
            graphPane.Legend.IsVisible = false;
            SetupXScaleStep(graphPane);
            SetupXAxisFormat(graphPane);
            // Added only after setup; the caller has set the MasterPane layout before this.
            MasterPane.Add(graphPane);
        }

        /// <summary>
        /// Error:
        ///     In Graph Pane:0, AxisChange (): Error generating scale values. Double check the min, max, and step values
        /// --> Setup the graph pane with step values based on actual entire value range.
        /// </summary>
        public void SetupXScaleStep()
        {
            // Each pane gets a step from its own X range; with synchronised X axes the ranges
            // normally match.
            foreach (GraphPane graphPane in MasterPane.PaneList)
            {
                SetupXScaleStep(graphPane);
            }
        }

        private void SetupXScaleStep(GraphPane graphPane)
        {
            // valueRange is the visible span in seconds, taken from the current scale, e.g. 600 -
            // 0 = 600.
            var valueRange = graphPane.XAxis.Scale.Max - graphPane.XAxis.Scale.Min;
            // make sure only 3..4 major setps are visible at any time
            for (int i = 0; i < _DefaultXAxisScaling.Length/2; i++)
            {
                // Rows are tried from the widest step down: a 600 s span gives 600/3 = 200, which
                // first exceeds the 60 s row, so the major step is 60 s and the minor step 15 s.
                if (SetupXScaleStep(graphPane, valueRange, _DefaultXAxisScaling[i, 0], _DefaultXAxisScaling[i, 1]))
                {
                    return;
                }
            }

            // Used when the span is 3 s or less, since even the last row needs span/3 > 1; a zero,
            // negative or NaN span also ends here.
            graphPane.XAxis.Scale.MajorStep = 0.1;
            graphPane.XAxis.Scale.MinorStep = 0.01;
        }

        private bool SetupXScaleStep(GraphPane graphPane, double visibleDeltaX, double majorStep, double minorStep)
        {
            // The comparison is strict: a span of exactly 3 × majorStep skips this row, e.g. 180 s
            // against 60 falls through to the 30 s row.
            if (visibleDeltaX/3 > majorStep)
            {
                graphPane.XAxis.Scale.MajorStep = majorStep;
                graphPane.XAxis.Scale.MinorStep = minorStep;
                return true;
            }
            return false;
        }

        public void SetupYScaleStep()
        {
            foreach (GraphPane graphPane in MasterPane.PaneList)
            {
                SetupYScaleStep(graphPane);
            }
        }

        private void SetupYScaleStep(GraphPane graphPane)
        {
        }

        /// <summary>
        /// SplitModeChanged calls this after every pane rebuild.
        /// </summary>
        public void SetupScaleStep()
        {
            SetupXScaleStep();
            SetupYScaleStep();
        }

        /// <summary>
        /// Returns null for an element without a line, because OrderedDictionary's key indexer
        /// returns null for a missing key instead of throwing.
        /// </summary>
        public WyLineItem GetLineItem(IWyInputElement inputElement)
        {
            return (WyLineItem)_lines[inputElement];
        }

        /// <summary>
        /// Compares by reference, as the keys are typed object, and returns -1 when the element has
        /// no line.
        /// </summary>
        public int GetLineItemIndex(IWyInputElement inputElement)
        {
            var currentIndex = 0;
            foreach (var el in _lines.Keys)
            {
                if (inputElement == el)
                {
                    return currentIndex;
                }

                currentIndex++;
            }

            return -1;
        }

        /// <summary>
        /// Goes through the ScaleMode setter, which zooms out once and ends in Manual, so the
        /// zoomed-out view stays until the next change.
        /// </summary>
        public void ZoomOut()
        {
            L("Zoom out requested");
            ScaleMode = ScaleModeType.ZoomOut;
        }

        /// <summary>
        /// Resets ZedGraph autoscaling of all three axes on every pane when forced or when data
        /// changed since the last zoom-out; otherwise it does nothing, not even Invalidate.
        /// </summary>
        private void PerformZoomOut(bool forceZoom)
        {
            if (forceZoom || _dataPointsChanged)
            {
                // Cleared before rescaling so that data arriving later triggers the next AutoScale
                // zoom-out.
                _dataPointsChanged = false;
                foreach (var graphPane in MasterPane.PaneList)
                {
                    graphPane.XAxis.ResetAutoScale(graphPane, _graphics);
                    graphPane.YAxis.ResetAutoScale(graphPane, _graphics);
                    graphPane.Y2Axis.ResetAutoScale(graphPane, _graphics);
                    SetupYScaleStep();
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Fits the Y and Y2 ranges of one pane to its points inside the current X window, widened
        /// outward to multiples of the YAxis major step, e.g. values 3.2 to 17.9 with step 5 give 0
        /// to 20. NaN and infinite values are skipped, and an axis with no such points keeps its
        /// range.
        /// </summary>
        private void PerformZoomOutY(GraphPane graphPane)
        {
            bool hasYAxisPoints = false;
            bool hasY2AxisPoints = false;
            // Starting at the opposite extremes lets the first accepted point set both min and
            // max.
            double min1 = Double.MaxValue;
            double min2 = Double.MaxValue;
            double max1 = Double.MinValue;
            double max2 = Double.MinValue;
            foreach (var curve in graphPane.CurveList)
            {
                for (var i = 0; i < curve.Points.Count; i++)
                {
                    var point = curve.Points[i];
                    if (Double.IsNaN(point.Y) || Double.IsInfinity(point.Y))
                    {
                        continue;
                    }

                    // Only points within the visible X range count; when called from PerformScale
                    // that range is the scroll window just set.
                    if (point.X < graphPane.XAxis.Scale.Min || point.X > graphPane.XAxis.Scale.Max)
                    {
                        continue;
                    }

                    if (!curve.IsY2Axis)
                    {
                        hasYAxisPoints = true;
                        min1 = Math.Min(min1, point.Y);
                        max1 = Math.Max(max1, point.Y);
                    }
                    else
                    {
                        hasY2AxisPoints = true;
                        min2 = Math.Min(min2, point.Y);
                        max2 = Math.Max(max2, point.Y);
                    }
                }
            }

            if (hasYAxisPoints)
            {
                min1 = graphPane.YAxis.Scale.MajorStep*Math.Floor(min1/graphPane.YAxis.Scale.MajorStep);
                max1 = graphPane.YAxis.Scale.MajorStep*Math.Ceiling(max1/graphPane.YAxis.Scale.MajorStep);
                graphPane.YAxis.Scale.Min = min1;
                graphPane.YAxis.Scale.Max = max1;

            }

            if (hasY2AxisPoints)
            {
                min2 = graphPane.YAxis.Scale.MajorStep * Math.Floor(min2 / graphPane.YAxis.Scale.MajorStep);
                max2 = graphPane.YAxis.Scale.MajorStep * Math.Ceiling(max2 / graphPane.YAxis.Scale.MajorStep);
                graphPane.Y2Axis.Scale.Min = min2;
                graphPane.Y2Axis.Scale.Max = max2;
            }
        }

        /// <summary>
        /// Averages the valid Y values of the element's line whose X lies in the first pane's
        /// visible range. The loop stops at the first point past the maximum, so the points must be
        /// in ascending X order. With no such point, 0.0/0 gives NaN; the element must have a line,
        /// since GetLineItem returns null otherwise.
        /// </summary>
        public double GetVisibleMeanValue(IWyInputElement inputElement)
        {
            var sum = 0.0;
            var count = 0;
            var lineItem = GetLineItem(inputElement);
            for (var i = 0; i < lineItem.Points.Count; i++)
            {
                var point = lineItem.Points[i];
                if (point.X < GraphPane.XAxis.Scale.Min)
                {
                    continue;
                }

                if (point.X > GraphPane.XAxis.Scale.Max)
                {
                    break;
                }

                if (point.IsInvalid)
                    continue;

                sum += point.Y;
                count++;
            }

            return sum/count;

        }

        /// <summary>
        /// Draws only the outline of a ZedGraph symbol at scale 1, centred half the rect's height
        /// from its left and top edges, e.g. rect (10, 20, 16, 16) centres it at (18, 28).
        /// </summary>
        public static void DrawSymbolIcon(Graphics g, Rectangle rect, SymbolType symbolType, Color color)
        {
            var s = new Symbol(symbolType, color);
            GraphicsPath p = s.MakePath(g, 1);
            var m = new Matrix();
            m.Translate(rect.Left + rect.Height / 2, rect.Top + rect.Height / 2);
            p.Transform(m);
            g.DrawPath(new Pen(color, 1), p);
        }

        /// <summary>
        /// Rebuilds all panes so that hidden lines drop out and shown lines get a pane again.
        /// </summary>
        public void LineVisibilityChanged()
        {
            SplitModeChanged(_splitMode);
        }

        /// <summary>
        /// Moves the element one place earlier in _lines and rebuilds the panes so split-mode order
        /// follows; the first element or one without a line (index -1) is left alone.
        /// </summary>
        public void MoveLineUp(IWyInputElement inputElement)
        {
            var index = GetLineItemIndex(inputElement);
            if (index > 0)
            {
                var item = GetLineItem(inputElement);
                _lines.RemoveAt(index);
                // After the removal, inserting at index - 1 puts it just before its former
                // predecessor, e.g. order A, B, C with C moved gives A, C, B.
                _lines.Insert(index - 1, inputElement, item);
                SplitModeChanged(_splitMode);
                RaiseLineItemOrderChangedEvent();
            }
        }

        /// <summary>
        /// The last element or one without a line is left alone.
        /// </summary>
        public void MoveLineDown(IWyInputElement inputElement)
        {
            var index = GetLineItemIndex(inputElement);
            if (index >= 0 && index < _lines.Count - 1)
            {
                var item = GetLineItem(inputElement);
                _lines.RemoveAt(index);
                // After the removal the list is one shorter, so index + 1 is the slot just after
                // the former successor, e.g. A, B, C with A moved gives B, A, C.
                _lines.Insert(index + 1, inputElement, item);
                SplitModeChanged(_splitMode);
                RaiseLineItemOrderChangedEvent();
            }
        }

        #endregion // public methods

        #region private methods

        private void InputElementsChanged()
        {
            SplitModeChanged(_splitMode);
        }

        /// <summary>
        /// Only rescales; in ScrollWindow mode the new length shows at once.
        /// </summary>
        private void ScrollWindowLengthChanged()
        {
            PerformScale();
        }

        /// <summary>
        /// The two flags are read independently, e.g. XAxis | YAxis (3) shows both grids. The YAxis
        /// flag also drives the Y2 grid, which is drawn in light coral.
        /// </summary>
        private void GridModeChanged()
        {
            bool showGridX = (_gridMode & GridModeType.XAxis) != 0;
            bool showGridY = (_gridMode & GridModeType.YAxis) != 0;
            foreach (var graphPane in MasterPane.PaneList)
            {
                graphPane.XAxis.MajorGrid.IsVisible = showGridX;
                graphPane.X2Axis.MajorGrid.IsVisible = showGridX;
                graphPane.YAxis.MajorGrid.IsVisible = showGridY;
                graphPane.Y2Axis.MajorGrid.IsVisible = showGridY;
                graphPane.Y2Axis.MajorGrid.Color = Color.LightCoral;
            }

            Invalidate();
        }

        /// <summary>
        /// Rebuilds MasterPane from nothing: it takes the overall Y range of the old panes,
        /// discards them, creates one combined pane or one pane per visible line, and then
        /// reapplies scale steps and grids and forces a rescale.
        /// </summary>
        private void SplitModeChanged(SplitModeType oldSplitMode)
        {
            // Union of the YAxis ranges of the old panes, used only when going from Split to
            // Combined in Manual mode so the Y zoom is kept; with no old panes it stays
            // MaxValue/MinValue.
            double min = Double.MaxValue, max = Double.MinValue;
            foreach (GraphPane graphPane in MasterPane.PaneList)
            {
                min = Math.Min(min, graphPane.YAxis.Scale.Min);
                max = Math.Max(max, graphPane.YAxis.Scale.Max);
            }

            MasterPane.PaneList.Clear();
            switch (_splitMode)
            {
                case SplitModeType.Combined:
                    MasterPane.SetLayout(CreateGraphics(), PaneLayout.SingleColumn);
                    var graphPane = new GraphPane();
                    SetupGraphPane(graphPane);
                    foreach (WyLineItem lineItem in _lines.Values)
                    {
                        if (lineItem.IsVisible)
                        {
                            graphPane.CurveList.Add(lineItem);
                            // |= accumulates, so an axis shows if any visible line needs it; angle
                            // lines use YAxis, temperature lines Y2Axis, and other value types
                            // show neither.
                            graphPane.YAxis.IsVisible |= lineItem.InputElement.ValueType == WyValueType.Angle;
                            graphPane.Y2Axis.IsVisible |= lineItem.InputElement.ValueType == WyValueType.Temperature;
                        }
                    }

                    // In other scale modes the PerformScale(true) at the end sets the range
                    // instead.
                    if (oldSplitMode == SplitModeType.Split && _scaleMode == ScaleModeType.Manual)
                    {
                        graphPane.YAxis.Scale.Min = min;
                        graphPane.YAxis.Scale.Max = max;
                        graphPane.AxisChange(_graphics);
                    }
                    break;
                case SplitModeType.Split:
                    // With no lines the pane list stays empty in split mode.
                    if (_lines.Count > 0)
                    {
                        if (_columnCount > 0)
                        {
                            // Ceiling division, e.g. 5 lines in 2 columns give (5 + 2 - 1) / 2 = 3
                            // rows. The row count is taken from all lines, hidden ones included.
                            var rowCount = (_lines.Count + _columnCount - 1)/_columnCount;
                            MasterPane.SetLayout(CreateGraphics(), rowCount, _columnCount);
                        }
                        else
                        {
                            // A column count of zero or less stacks the panes in a single column.
                            MasterPane.SetLayout(CreateGraphics(), PaneLayout.SingleColumn);
                        }

                        foreach (WyLineItem lineItem in _lines.Values)
                        {
                            if (lineItem.IsVisible)
                            {
                                var linePane = new GraphPane();
                                SetupGraphPane(linePane);
                                // Temperature sensors are titled with their assigned resource in
                                // parentheses; all other lines use the element name only.
                                if (lineItem.InputElement.ValueType == WyValueType.Temperature)
                                {
                                    var sensor = lineItem.InputElement as WySensor;
                                    if (sensor != null)
                                    {
                                        linePane.Title.Text = string.Format("{0} ({1})", sensor.ElementName,
                                                                             sensor.AssignedResource);
                                    }
                                    else
                                    {
                                        linePane.Title.Text = lineItem.InputElement.ElementName;
                                    }
                                }
                                else
                                {
                                    linePane.Title.Text = lineItem.InputElement.ElementName;

                                }
                                linePane.Title.FontSpec.IsAntiAlias = true;
                                // Each split pane shows its title so the lines can be told apart.
                                linePane.Title.IsVisible = true;
                                linePane.XAxis.Title.IsVisible = false;
                                linePane.XAxis.Title.FontSpec.IsAntiAlias = true;
                                linePane.YAxis.Title.FontSpec.IsAntiAlias = true;
                                // Shows the axis for the line's value type; SetupGraphPane left
                                // both Y axes hidden.
                                linePane.YAxis.IsVisible |= lineItem.InputElement.ValueType == WyValueType.Angle;
                                linePane.Y2Axis.IsVisible |= lineItem.InputElement.ValueType == WyValueType.Temperature;
                                linePane.Legend.IsVisible = false;
                                linePane.CurveList.Add(lineItem);
                            }
                        }

                        if (MasterPane.PaneList.Count > 0)
                            MasterPane.PaneList[MasterPane.PaneList.Count - 1].Title.IsVisible = true;
                    }
                    break;
            }

            // Step and grid are applied to the fresh panes before the forced rescale, which then
            // recomputes ranges and layout.
            SetupScaleStep();
            GridModeChanged();
            // true forces a zoom-out in AutoScale even when no new data arrived.
            PerformScale(true);
        }

        /// <summary>
        /// Unforced rescale used by ForceRedraw, ScrollWindowLength and zoom handling; in AutoScale
        /// it zooms out only when data changed since the last zoom-out.
        /// </summary>
        public void PerformScale()
        {
            PerformScale(false);
        }

        /// <summary>
        /// Applies the scale mode to every pane, then fits the X step to the new spans and lays the
        /// panes out; nothing happens until a point-list provider exists.
        /// </summary>
        private void PerformScale(bool scaleModeChanged)
        {
            if (_pointListProvider == null)
                return;
            switch (_scaleMode)
            {
                case ScaleModeType.ScrollWindow:
                    // bring new data into visual range:
                    foreach (var graphPane in MasterPane.PaneList)
                    {
                        // The window ends at the newest X and reaches back by its length in
                        // seconds (ticks / 1e7), e.g. newest X 125 with a 60 s window shows 65 to
                        // 125.
                        graphPane.XAxis.Scale.Min = _pointListProvider.XMax - ScrollWindowLength.Ticks/1e7;
                        graphPane.XAxis.Scale.Max = _pointListProvider.XMax;
                        if (_scaleYInScrollMode)
                        {
                            PerformZoomOutY(graphPane);
                        }

                        // AxisChange recomputes the scale from the new limits.
                        graphPane.AxisChange();
                        Invalidate();
                    }
                    break;
                case ScaleModeType.AutoScale:
                    PerformZoomOut(scaleModeChanged);
                    break;
                case ScaleModeType.ZoomOut:
                    // ZoomOut is one-shot: it rescales unconditionally, then the ScaleMode setter
                    // switches to Manual and raises ScaleModeChanged.
                    PerformZoomOut(true);
                    ScaleMode = ScaleModeType.Manual;
                    break;
                // Manual leaves the current axis ranges alone.
                case ScaleModeType.Manual:
                    break;
            }

            // Runs in every mode, Manual included, because a zoom may have changed the X span.
            SetupXScaleStep();
            MasterPane.DoLayout(_graphics);
        }

        /// <summary>
        /// Resets only the YAxis autoscale of each pane; Y2 is not touched.
        /// </summary>
        private void AngleFormatChanged()
        {
            foreach (GraphPane graphPane in MasterPane.PaneList)
            {
                graphPane.YAxis.ResetAutoScale(graphPane, _graphics);
                SetupYScaleStep(graphPane);
            }

            Invalidate();
        }

        #endregion // private methods

        #region event handling

        /// <summary>
        /// Starts with an empty delegate so it can be raised with no subscribers.
        /// </summary>
        [Category(GraphControlCategory)]
        public event EventHandler ScaleModeChanged = delegate { };

        /// <summary>
        /// Raised after a line is added, removed or moved.
        /// </summary>
        [Category(GraphControlCategory)]
        public event EventHandler LineItemOrderChanged = delegate { };

        #region axis formatting

        #region time axis

        /// <summary>
        /// In both formats X holds seconds since _startTime on a linear axis; only the title, label
        /// angle and first tic change, and the label text comes from XAxisOnScaleFormatEvent.
        /// </summary>
        private void SetupXAxisFormat(GraphPane graphPane)
        {
            graphPane.XAxis.Type = AxisType.Linear;
            graphPane.XAxis.Scale.FontSpec.IsAntiAlias = false;
            graphPane.XAxis.Scale.FormatAuto = true;
            switch (XAxisFormat)
            {
                case WyXAxisFormatType.TimeSinceStart:
                    graphPane.XAxis.Title.Text = Strings.Chart_XAxisFormat_Seconds;
                    graphPane.XAxis.Scale.FontSpec.Angle = 0;
                    graphPane.XAxis.Scale.BaseTic = 0;
                    break;
                case WyXAxisFormatType.DateTimeAbsolute:
                    graphPane.XAxis.Title.Text = Strings.Chart_XAxisFormat_DateTime;
                    
                    graphPane.XAxis.Scale.FontSpec.Angle = 45;
                    // BaseTic is minus the start time's whole seconds within its minute, so with
                    // minute steps the tics fall on whole clock minutes: a start at 10:00:42 gives
                    // -42, i.e. a tic at 10:00:00.
                    graphPane.XAxis.Scale.BaseTic = -(_startTime.Ticks % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond;
                    
                    break;
            }
        }

        private void XAxisFormatChanged()
        {
            foreach (GraphPane graphPane in MasterPane.PaneList)
            {
                SetupXAxisFormat(graphPane);
            }
            // setting the FontSpec caused a change of the axis type -> issue a zoom event in order to
            // force a repaint of the canvas
            if (MasterPane.PaneList.Count > 0)
            {
                // The flag makes OnZoomEvent ignore the zoom event expected from RestoreScale, so
                // a format change does not switch the scale mode to Manual.
                _xAxisChangePending = true;
                RestoreScale(MasterPane.PaneList[0]);
            }
            SetupXScaleStep();
        }

        /// <summary>
        /// A user zoom or pan ends automatic scaling and sets Manual; from ScrollWindow the window
        /// is applied once more before the switch.
        /// </summary>
        private void OnZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            if (_xAxisChangePending)
            {
                // Uses up the single pending event from a format change; the scale mode is kept.
                _xAxisChangePending = false;
            }
            else
            {
                switch (_scaleMode)
                {
                    case ScaleModeType.ScrollWindow:
                        PerformScale();
                        ScaleMode = ScaleModeType.Manual;
                        break;
                    default:
                        L("Switch to manual zoom in onZoom event: start state: {0}", _scaleMode.ToString());
                        ScaleMode = ScaleModeType.Manual;
                        break;
                }

                SetupYScaleStep();
            }
        }

        private string XAxisOnScaleTitleEvent(Axis axis)
        {
            // Returns the title that SetupXAxisFormat set.
            return axis.Title.Text;
        }

        private string X2AxisOnScaleTitleEvent(Axis axis)
        {
            return XAxisOnScaleTitleEvent(axis);
        }

        private String YAxisOnScaleTitleEvent(Axis axis)
        {
            // The unit postfix is read from the current preset each time, so a new angle format
            // relabels the axis on the next paint.
            return string.Format(Strings.Chart_YAxisLabel, AngleFormatPreset.AngleUnit.GetPostfix());
        }

        private String Y2AxisOnScaleTitleEvent(Axis axis)
        {
            // The title follows the global temperature setting; anything other than Fahrenheit is
            // labelled Celsius.
            if (WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit == TemperatureUnit.Fahrenheit)
            {
                return Strings.Chart_YAxisLabel_Farenheit;
            }

            return Strings.Chart_YAxisLabel_Celsius;
        }

        private string FormatSeconds(double xValue)
        {
            // Seconds become 100 ns ticks (× 1e7) and are cast to long, so fractions of a tick are
            // dropped, e.g. 1.5 s gives 15000000.
            return Time.ToString((long)(xValue*1e7), FormatSecondsTimeUnit, (TimeUnit)Time.TimeUnit_None, 1, 2);
        }

        /// <summary>
        /// Date of the last label that printed a date, so the date appears only on the first label
        /// and where the day changes along the axis; it relies on labels being formatted in axis
        /// order.
        /// </summary>
        private DateTime _xAxisScaleLastDate;

        /// <summary>
        /// Builds a label for X seconds after _startTime, in UTC or local time depending on the
        /// global setting. Index -1 (tooltips) puts the date and a space first, index 0 or a new
        /// day puts the date and a line break first. The time part depends on majorUnit: none for
        /// day and above, HH:mm for hours, HH:mm:ss for minutes and seconds, and HH:mm:ss.fff
        /// otherwise.
        /// </summary>
        private string FormatDate(double xValue, int index, DateUnit majorUnit)
        {
            StringBuilder sb = new StringBuilder();
            DateTime dateTime;
            switch (WyDynamSettings.TimeZone)
            {
                case WyTimeZone.UTC:
                    // The sum is taken as UTC; this branch keeps it, while the default branch
                    // converts it to local time.
                    dateTime = new DateTime((long)(xValue * 1e7) + _startTime.Ticks, DateTimeKind.Utc);
                    break;
                default:
                    dateTime = new DateTime((long)(xValue * 1e7) + _startTime.Ticks, DateTimeKind.Utc).ToLocalTime();
                    break;
            }
            if (index == -1)
            {
                sb.Append(dateTime.ToShortDateString());
                sb.Append(' ');
            }
            else
            {
                // Only index 0 or a new day updates the remembered date; tooltips with index -1
                // leave it unchanged.
                if (index == 0 || _xAxisScaleLastDate.Date != dateTime.Date)
                {
                    sb.Append(dateTime.ToShortDateString());
                    sb.Append('\n');
                    _xAxisScaleLastDate = dateTime.Date;
                }
            }

            switch (majorUnit)
            {
                case DateUnit.Year:
                case DateUnit.Month:
                case DateUnit.Day:
                    return sb.ToString();
                case DateUnit.Hour:
                    sb.Append(dateTime.ToString("HH:mm"));
                    return sb.ToString();
                case DateUnit.Minute:
                case DateUnit.Second:
                    sb.Append(dateTime.ToString("HH:mm:ss"));
                    return sb.ToString();
                default:
                    sb.Append(dateTime.ToString("HH:mm:ss.fff"));
                    return sb.ToString();
            }
        }

        private String XAxisOnScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // NaN values get no label.
            if (double.IsNaN(val))
                return null;

            switch (_xAxisFormat)
            {
                case WyXAxisFormatType.TimeSinceStart:
                    return FormatSeconds(val);
                case WyXAxisFormatType.DateTimeAbsolute:
                    // The label whose index equals majorIndex is passed on as index 0 so
                    // FormatDate prints the date on it, e.g. Min 30, a start 42 s into its minute
                    // and step 60 give ceil((30 + 42) / 60) = 2. Minute as major unit gives
                    // HH:mm:ss times.
                    var majorIndex = (int)Math.Ceiling((axis.Scale.Min + _startTime.Ticks%TimeSpan.TicksPerMinute/TimeSpan.TicksPerSecond)/axis.Scale.MajorStep);
                    return FormatDate(val, index == majorIndex ? 0 : index, DateUnit.Minute);
            }
            // Any other format gets no label.
            return null;
        }

        private String X2AxisOnScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            // The top axis uses the same labels as the bottom axis.
            return XAxisOnScaleFormatEvent(pane, axis, val, index);
        }
        #endregion // time axis

        #region angle axis
        /// <summary>
        /// Step for which the digit settings were computed; NaN never equals itself, so the first
        /// label always computes them.
        /// </summary>
        private double _yAxisMajorStep = Double.NaN;
        /// <summary>
        /// Shared by all panes, so alternating between panes with different Y steps recomputes the
        /// settings at each switch.
        /// </summary>
        private UnitFormatSettings _yAxisUnitFormatSettings = new UnitFormatSettings(1, 2);

        /// <summary>
        /// A preset set on this control takes priority over the program's; null means the program
        /// preset is used. Setting it triggers a repaint.
        /// </summary>
        public WyDynamAngleFormatPreset AngleFormatPreset
        {
            get
            {
                return _angleFormatPreset ?? _program.AngleFormatPreset;
            }
            set
            {
                if (value != _angleFormatPreset)
                {
                    _angleFormatPreset = value;
                    Invalidate();
                }
            }
        }

        private WyDynamAngleFormatPreset _angleFormatPreset;

        private String YAxisOnScaleFormatEvent(GraphPane graphPane, Axis axis, double val, int index)
        {
            if (graphPane.YAxis.Scale.MajorStep != _yAxisMajorStep)
            {
                _yAxisMajorStep = graphPane.YAxis.Scale.MajorStep;
                var majorStepConverted = AngleFormatPreset.AngleUnit.ConvertTo(_yAxisMajorStep);
                // Digits are chosen so the converted step shows, e.g. 0.05 gives ceil(-log10 0.05)
                // = ceil(1.30) = 2; steps of 1 or more give 0 or fewer.
                _yAxisUnitFormatSettings.TrailingDigits = (int) Math.Ceiling(-Math.Log10(Math.Abs(majorStepConverted)));
                // a trailing point is required in nonlinear formats
                // to distinguish the small from the large units. Minutes are written as 1.00, seconds as 0.60
                if (!AngleFormatPreset.AngleUnit.IsLinear())
                {
                    _yAxisUnitFormatSettings.TrailingDigits++;
                }
            }
            return Angle.ToString(val, AngleFormatPreset.AngleUnit, _yAxisUnitFormatSettings, false, 1, false, true);
        }

        private String Y2AxisOnScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return Temperature.DefaultTemperatureFormat.ToString(val, false);
        }
        #endregion // angle axis

        #region cursor value

        /// <summary>
        /// Builds three lines of hover text: line name, value and time. The name is found by a
        /// linear search of _lines comparing each value to the curve by reference; a curve not in
        /// _lines gets an empty name. Y2 curves are shown as temperatures, others as angles in the
        /// active preset.
        /// </summary>
        private string OnPointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            PointPair point = curve.Points[iPt];
            string name = String.Empty;
            foreach (var inputElement in _lines.Keys)
            {
                if (_lines[inputElement] == curve)
                {
                    name = ((IWyInputElement)inputElement).ElementName;
                    break;
                }
            }
            var value = curve.IsY2Axis ? 
                WyDynamSettings.DefaultTemperatureFormat.ToString(point.Y, true) : 
                Angle.ToString(point.Y, AngleFormatPreset, true);
            var time = string.Empty;
            switch (XAxisFormat)
            {
                case WyXAxisFormatType.TimeSinceStart:
                    time = string.Format(lordaNor.Resources.Strings.Chart_MouseOver_TimeSeconds,
                                         FormatSeconds(curve.Points[iPt].X));
                    break;
                case WyXAxisFormatType.DateTimeAbsolute:
                    time = string.Format(lordaNor.Resources.Strings.Chart_MouseOver_TimeDate,
                                         FormatDate(point.X, -1, DateUnit.Millisecond));
                    break;
            }

            return name + "\n" + value + "\n" + time;
        }

        #endregion

        #endregion // axis formatting

        #region raise notifications
        private void RaiseScaleModeChangedEvent()
        {
            if (ScaleModeChanged != null)
            {
                ScaleModeChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseLineItemOrderChangedEvent()
        {
            if (LineItemOrderChanged != null)
            {
                LineItemOrderChanged(this, EventArgs.Empty);
            }
        }
        #endregion // raise notifications

        #endregion // event handling

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(WyZedGraphControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "WyZedGraphControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Setting true drops any preset set on the control; setting false changes nothing, since a
        /// preset must be assigned through AngleFormatPreset.
        /// </summary>
        public bool UsesDefaultAngleFormat
        {
            get { return _angleFormatPreset == null; }
            set
            {
                if (value)
                    _angleFormatPreset = null;
            }
        }

        #region wrappers
        /// <summary>
        /// Log wrappers that tag each message with the control name and pass the format and
        /// arguments to WyDal.
        /// </summary>
        private static void D(string messageFormat, params object[] args)
        {
            WyDal.LogDebug("WyZedGraphControl", messageFormat, args);
        }

        private static void L(string messageFormat, params object[] args)
        {
            WyDal.LogInfo("WyZedGraphControl", messageFormat, args);
        }

        private static void W(string messageFormat, params object[] args)
        {
            WyDal.LogWarning("WyZedGraphControl", messageFormat, args);
        }
        #endregion // wrappers

        #region enums
        /// <summary>
        /// Scope scale mode
        /// </summary>
        public enum ScaleModeType : int
        {
            /// <summary>
            /// Keeps the current axis ranges; set after a zoom, a pan or a one-shot zoom-out.
            /// </summary>
            Manual = 0,
            /// <summary>
            /// One-shot: PerformScale zooms out and then switches to Manual.
            /// </summary>
            ZoomOut = 1,
            /// <summary>
            /// Zooms out when forced or when data changed since the last zoom-out.
            /// </summary>
            AutoScale = 2,
            /// <summary>
            /// X follows the newest data over ScrollWindowLength; Y is refitted only when
            /// ScaleYInScrollMode is set.
            /// </summary>
            ScrollWindow = 3,
        }

        /// <summary>
        /// The two modes stored in XML and shown by ScrollMode; scrollToScale maps them to
        /// ScaleModeType.
        /// </summary>
        public enum ScrollModeType : int
        {
            AutoScale = 0,
            ScrollWindow = 1,
        }

        public enum SplitModeType : int
        {
            /// <summary>
            /// All visible lines share one pane.
            /// </summary>
            Combined = 0,
            /// <summary>
            /// Each visible line gets its own pane, laid out in ColumnCount columns when that is
            /// positive.
            /// </summary>
            Split = 1,
        }

        /// <summary>
        /// Combine XAxis and YAxis to show both grids; the YAxis flag also controls the Y2 grid.
        /// </summary>
        [Flags]
        public enum GridModeType : int
        {
            None = 0,
            XAxis = 1,
            YAxis = 2,
        }
        #endregion // enums
    }
}
